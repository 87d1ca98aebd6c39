using System.Collections;
using System.Configuration;
using System.Data;

namespace MesaUtilities
{
	/// <summary>
	/// Holds application settings as key value pairs.
	/// </summary>
	public class AppSettings
	{

		/// <summary>
		/// Constructor, shouldn't remove but don't need to use this?
		/// </summary>
		public AppSettings()
		{
		}

		/// <summary>
		/// Set by Set and Remove to report whether the last call changed anything; Clear resets it.
		/// </summary>
		private bool changedUserSetting = false;


		public bool ChangedUserSetting{get{return this.changedUserSetting;} set{this.changedUserSetting=value;}}

		#region Members

		private Hashtable colAppSettings = new Hashtable();

		#endregion
		

		/// <summary>
		/// Clears the settings for the key value pairs 
		/// </summary>
		public void Clear()
		{
			this.changedUserSetting=false;
			this.colAppSettings.Clear();
		}
		/// <summary>
		/// Gets a count of how many key value pairs are in the list
		/// </summary>
		/// <returns></returns>
		public int Count()
		{
			return this.colAppSettings.Count;
		}
		/// <summary>
		/// Sets a key value pair, if key exists will overwrite value if not it will add new setting
		/// </summary>
		/// <param name="key">key to return the value for</param>
		/// <param name="settingValue">value to return for key</param>
		/// <returns>success</returns>
		public bool Set(string key, object settingValue)
		{
			bool success = false;
			try
			{
				// Empty keys and null values are rejected. A null key throws inside the try and is
				// reported as failure.
				if(key.Length > 0 && settingValue != null)
				{
					if(this.colAppSettings.ContainsKey(key))
						this.colAppSettings[key] = settingValue;
					else
						this.colAppSettings.Add(key,settingValue);

					success = this.colAppSettings.ContainsKey(key);
					// A failed Set clears the flag even if an earlier call had changed a setting.
					this.changedUserSetting = success;
				}
			}
			catch
			{ }

			return success;
		}
		/// <summary>
		/// Removes a key value pair
		/// </summary>
		/// <param name="key">key to remove from the list</param>
		/// <returns>success</returns>
		public bool Remove(string key)
		{
			bool success = false;
			try
			{
				if(key.Length > 0)
				{
					if (this.colAppSettings.ContainsKey(key))
					{
						this.colAppSettings.Remove(key);
						success = true;
					}

					// Removing a key that is not present resets the flag to false.
					this.changedUserSetting = success;
				}
			}
			catch
			{ }

			return success;
		}
		/// <summary>
		/// Gets a value for a key if it exists
		/// </summary>
		/// <param name="key">key to return the value for</param>
		/// <param name="settingValue">value to return for key</param>
		/// <returns>success</returns>
		public bool Get(string key, ref object settingValue)
		{
			bool success = false;
			// Unlike Set and Remove, a null key throws here because there is no try block.
			if(key.Length > 0)
			{
				if(this.colAppSettings.ContainsKey(key))
				{
					settingValue = this.colAppSettings[key];
					success = true;
				}
			}
			return success;
		}
		/// <summary>
		/// Populates the passed in data table with the table structure and values of the current key values pairs.
		/// Configuration Table Structure:
		///		1. Key	-	the settings key
		///		2. Value-	the value of the setting
		///		3. Warning - we cannot just right out the hash and convert it into an xml file
		///					since all the values my not be able to be converted into string.
		/// </summary>
		/// <param name="datTblCfgSettings">the data table to populate</param>
		public void PopulateTable(ref DataTable datTblCfgSettings)
		{
			if(datTblCfgSettings != null)
			{
				// first clear any stored configuration settings
				datTblCfgSettings.Clear();
				
				DataRow datRow = null;// temp data row holder
				// loop through each setting and set the related data row
				IDictionaryEnumerator enumerator = this.colAppSettings.GetEnumerator();
				while(enumerator.MoveNext())
				{
					datRow = datTblCfgSettings.NewRow();
					datRow["key"] = enumerator.Key;
					datRow["value"] = enumerator.Value;

					// Add the row to the datatable
					datTblCfgSettings.Rows.Add(datRow);
				}
			}
		}
	}
}
