/*
 * Keeps string values in memory under a key and a subkey, using two levels of Hashtable, and can
 * copy every entry into a DataTable. Set creates a section the first time a key is used and
 * overwrites existing subkeys. Get reports a missing entry by returning false.
 */
using System;
using System.Collections;
using System.Data;


namespace MesaUtilities
{
  	/// <summary>
	/// This is a simple in-memory registry structure used to mimic the win32 registry.
	/// </summary>
	public class ServerRegistry
	{
		private Hashtable _sections = new Hashtable();
		public ServerRegistry()
		{
		}
		
		public void Set(string key,string subkey,string value)
		{
			if (_sections.Contains(key))
			{
				Hashtable section = (Hashtable)_sections[key];
				if (!section.Contains(subkey))
				{
					section.Add(subkey,value);
				}
				else
				{
					section[subkey] = value;
				}
			}
			else
			{
				Hashtable section = new Hashtable();
				_sections.Add(key,section);
				section.Add(subkey,value);
			}
		}

		public bool Get(string key,string subkey,ref string value)
		{
			// value is reset to empty first, so a missing entry leaves String.Empty rather than
			// the caller's old value.
			value = String.Empty;
			if (!_sections.Contains(key))
			{
				return false;
			}
			if (!((Hashtable)_sections[key]).Contains(subkey))
			{
				return false;
			}
			value = (string)((Hashtable)_sections[key])[subkey];
			return true;
		}

		public void ClearAll()
		{
			_sections.Clear();
		}

		public static string EncodeSpecialChars(string value)
		{
			// Only commas and semicolons are replaced; for example, a,b;c becomes a%2Cb%3Bc. A
			// null value throws NullReferenceException.
			value = value.Replace(",","%2C");
			value = value.Replace(";","%3B");
			return value;
		}

		public bool PopulateTable(ref DataTable dtRegistry)
		{
			if (dtRegistry == null)
				return false;

			// The table must already have key, subkey and value columns. It is cleared first, and
			// rows are added in Hashtable order, which is unspecified.
			dtRegistry.Clear();
			DataRow row = null;

			IDictionaryEnumerator sections_enumerator = _sections.GetEnumerator();
			string key;
			Hashtable section;
			while (sections_enumerator.MoveNext())
			{
				key = (string)sections_enumerator.Key;
				section = (Hashtable)sections_enumerator.Value;

				IDictionaryEnumerator sections_entrys = section.GetEnumerator();
				while (sections_entrys.MoveNext())
				{
					row = dtRegistry.NewRow();

					row["key"] = key;
					row["subkey"] = sections_entrys.Key;
					row["value"] = sections_entrys.Value;

					dtRegistry.Rows.Add(row);
				}
			}
			return true;
		}
	}

}
