/*
 * Reads and writes mobile layout settings through the Mesa API. These are a server-wide
 * comma-separated list of item type codes, plus per-object-type strings stored under keys such as
 * DescLine, SubTitle and SortOrder. The Read methods return a default when nothing is stored, and
 * the Save methods write the given string unchanged.
 */
using System;
using System.Collections.Generic;
using Mesa;
using MesaUtilities;

namespace SolvoTro.MobileLayout
{
    public class MobileSettings
    {
		private Mesa.MesaApi _mesaApi;

		public MobileSettings(Mesa.MesaApi mesaApi)
		{
			_mesaApi = mesaApi;
		}

		public List<int> ReadItemTypes()
		{
			List<int> list = new List<int>();
			string typeList = _mesaApi.GetServerSetting("MobileTypes");
			// A blank or whitespace-only setting falls back to a built-in list of seven type
			// codes, in this order.
			if (typeList.Trim().Length == 0)
			{
				list.Add(4);
				list.Add(3);
				list.Add(68);
				list.Add(59);
				list.Add(43);
				list.Add(6);
				list.Add(34);
			}
			else
			{
				// Entries keep their stored order and duplicates are kept, so "4,3,4" yields [4,
				// 3, 4].
				string[] strArray = typeList.Split(',');
				foreach (string strType in strArray)
					list.Add(MesaUtilities.MesaUtilsBase.ParseInteger(strType, -1));
			}
            return list;
		}

        public void SaveItemTypes(string value)
        {
            _mesaApi.SetServerSetting("MobileTypes", value);
        }

		public string GetKeyValue(int objectType, string key, string defaultValue)
		{
			string value = String.Empty;
			_mesaApi.MobileSettingsRead(objectType, key, defaultValue, ref value);
            return value;
        }

        public void SetKeyValue(int objectType, string key, string value)
        {
            _mesaApi.MobileSettingsSave(objectType, key, value);
        }

		public string ReadDescriptionLine(int objectType)
		{
            string line = String.Empty;
            // If the stored value comes back empty, the same "type:field" default is applied
            // below, so the result is never empty. For type 12 it is "12:" followed by the integer
            // value of MesaField.Name.
            _mesaApi.MobileSettingsRead(objectType, "DescLine", String.Format("{0}:{1}", objectType, (int)MesaField.Name), ref line);
			if (line.Length == 0)
				line = String.Format("{0}:{1}", objectType, (int)MesaField.Name);
			return line;
		}

        public void SaveDescriptionLine(int objectType, string value)
        {
            _mesaApi.MobileSettingsSave(objectType, "DescLine", value);
        }

		public string ReadSubtitle(int objectType)
		{
			string line = String.Empty;
			_mesaApi.MobileSettingsRead(objectType, "SubTitle", String.Empty, ref line);
			return line;
		}

		public string SaveSubtitle(int objectType, string value)
		{
		    string line = String.Empty;
			_mesaApi.MobileSettingsSave(objectType, "SubTitle", value);
			return line;
		}

		public string ReadSortOrder(int objectType)
		{
			string line = String.Empty;
			_mesaApi.MobileSettingsRead(objectType, "SortOrder", String.Empty, ref line);
			// The default has the shape SortOrderPresenter parses: a leading direction of 0, a
			// semicolon, then one "type:field" entry for the Name field.
			if (line.Length == 0)
				line = String.Format("{0};{1}:{2}", 0, objectType, (int)MesaField.Name);
			return line;
		}

		public string SaveSortOrder(int objectType, string value)
		{
		    string line = String.Empty;
			_mesaApi.MobileSettingsSave(objectType, "SortOrder", value);
			return line;
		}
    }
}
