/*
 * Describes one server entry that is saved in the client configuration XML. Password is kept only
 * in memory, and EncryptedPassword is what gets written to disk. ToString builds the entry's URL
 * through ClientConfig.GetServerUrl. CompareTo sorts entries by friendly name.
 */
namespace Mesa.Config
{
	using System;
	using System.ComponentModel;
	using System.Xml.Serialization;

	public class CbServerInfo : IComparable<CbServerInfo>
	{
		private string _friendlyName = "Torlaro";
		private string _machineName = string.Empty;
		private string _instanceName = "Torlaro";
		private int _port = 80;
		/// <summary>
		/// XmlSerializer writes Port only while this flag is true. Together with DefaultValue(80),
		/// an entry that keeps the default port is stored without a Port element.
		/// </summary>
		[XmlIgnore]
		public bool PortSpecified;
		private Version _serverVersion;
		private string _userName = string.Empty;
		private string _password = string.Empty;
		private string _encryptedPassword = string.Empty;

		[DefaultValue("Torlaro")]
		public string FriendlyName
		{
			get => this._friendlyName;
			set => this._friendlyName = value;
		}

		[DefaultValue("")]
		public string MachineName
		{
			get => this._machineName;
			set => this._machineName = value;
		}

		[DefaultValue("Torlaro")]
		public string InstanceName
		{
			get => this._instanceName;
			set => this._instanceName = value;
		}

		[DefaultValue(80)]
		public int Port
		{
			get => this._port;
			set
			{
				// The flag is set only when the value changes. Assigning 80 to a new entry leaves
				// it false. Setting 8080 and then 80 leaves it true.
				if (value != this._port)
				{
					this._port = value;
					this.PortSpecified = true;
				}
			}
		}

		[XmlIgnore]
		public Version ServerVersion
		{
			get => this._serverVersion;
			set => this._serverVersion = value;
		}

		[DefaultValue("")]
		public string UserName
		{
			get => this._userName;
			set => this._userName = value;
		}


		[DefaultValue("")]
		[XmlIgnore]
		public string Password
		{
			get => this._password;
			set => this._password = value;
		}

		[DefaultValue("")]
		public string EncryptedPassword
		{
			get => this._encryptedPassword;
			set => this._encryptedPassword = value;
		}

		public int CompareTo(CbServerInfo other)
		{
			// A null entry counts as smaller, so nulls sort first. Otherwise entries are ordered
			// by culture-sensitive comparison of their friendly names.
			if (other == null)
				return 1;

			//return this is smaller than other
			return string.Compare(this._friendlyName, other.FriendlyName);
		}

		public override string ToString()
		{
			return ClientConfig.GetServerUrl(this);
		}
	} // end of CbServerInfo class
} // end of namespace
