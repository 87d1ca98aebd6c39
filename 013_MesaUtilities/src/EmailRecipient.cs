using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace MesaUtilities
{
	/// <summary>
	/// Holds specific email recipient information
	/// </summary>
	[Serializable]
	public class EmailRecipient
    {
		public string Name = string.Empty;
		public string Address = string.Empty;
		public RecipientType Type = RecipientType.To;

		public EmailRecipient() { }

		/// <summary>
		/// Constructor - takes an email address
		/// </summary>
		/// <param name="address"></param>
		public EmailRecipient(string address)
		{
			this.Address = address;
		}

		/// <summary>
		/// Constructor - takes an email address and a recipient type
		/// </summary>
		/// <param name="address"></param>
		/// <param name="type"></param>
		public EmailRecipient(string address, RecipientType type)
		{
			this.Address = address;
			this.Type = type;
		}

		/// <summary>
		/// Constructor - takes an email address and the email account holder's name
		/// </summary>
		/// <param name="address"></param>
		/// <param name="name"></param>
		public EmailRecipient(string address, string name)
		{
			this.Address = address;
			this.Name = name;
		}

		/// <summary>
		/// Constructor - takes an email address, email account holder's name, and a recipient type
		/// </summary>
		/// <param name="address"></param>
		/// <param name="name"></param>
		/// <param name="type"></param>
		public EmailRecipient(string address, string name, RecipientType type)
		{
			this.Address = address;
			this.Name = name;
			this.Type = type;
		}

		/// <summary>
		/// Constructor - takes a mailbox address
		/// </summary>
		/// <param name="address"></param>
		public EmailRecipient(MailboxAddress address)
		{
			// A null mailbox leaves Address and Name as empty strings, not null.
			if (address != null)
			{
				this.Address = address.Address;
				this.Name = address.Name;
			}
		}

		/// <summary>
		/// Constructor - takes a mailbox address and a recipient type
		/// </summary>
		/// <param name="address"></param>
		/// <param name="type"></param>
		public EmailRecipient(MailboxAddress address, RecipientType type)
		{
			if (address != null)
			{
				this.Address = address.Address;
				this.Name = address.Name;
			}
			this.Type = type;
		}

		public int ID { get; set; }
		
		/// <summary>
		/// String representation of the object
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			
			if (!string.IsNullOrEmpty(this.Name) && !MesaUtilsBase.StringsAreEqual(this.Name, this.Address))
			{
				s.Append(this.Name);				
			}
			if (!string.IsNullOrEmpty(this.Address))
			{
				if (s.Length > 0)
				{
					s.AppendFormat(" [{0}]", this.Address);
				}
				else
				{
					s.Append(this.Address);
				}
			}

			return s.ToString();
		}

		public static RecipientCollection ExtractEmailRecipients(string text, RecipientType type)
		{
			RecipientCollection recipients = new RecipientCollection();

			// Semicolons and newlines both count as address separators; they are turned into
			// commas below so that a single split handles every form.
			Regex regex = new Regex(@"[;\n]");

			if (text != null)
			{
				// These two strings are the strings used to separate the addresses in the list.
				// .NET 4.0 and 4.5 tried to be smart, and converted the semi-colons to spaces, which broke address parsing
				// Within a newline in a database field it was converted to  <br />.  Both are replace breaks for parsing here.
				text = regex.Replace(text, @",");
				// Stored list text may carry HTML line breaks in place of newlines; these are
				// treated as separators too. The replace is case-sensitive, so other spellings of
				// the tag are left as they are.
				text = text.Replace("<br />", ",");

				// Empty tokens from doubled or trailing separators are skipped below. A comma
				// inside a quoted display name does not split the address.
				string[] tokens = Regex.Split(text, @",(?=(?:[^""]*""[^""]*"")*[^""]*$)");

				foreach (string address in tokens)
				{
					if (!string.IsNullOrEmpty(address))
					{
						try
						{
							// An address that fails to parse is dropped without notice, so the
							// result can be shorter than the token count or empty. Null text gives
							// an empty collection.
							MailboxAddress mailbox = MailboxAddress.Parse(address);
							recipients.Add(new EmailRecipient() { Address = mailbox.Address, Name = mailbox.Name, Type = type });
						}
						catch (FormatException formatException)
						{
							//MailboxAddress.Parse throws error if address is invalid.
							//no need to log incorrect from constructed email address
						}
					}
				}
			}

			return recipients;
		}

		private bool ValidateEmailString(string text)
		{
			return true;

		}


	}

	/// <summary>
	/// Holds a list of email attachments
	/// </summary>
	[Serializable]
	public class AttachmentCollection : System.Collections.Generic.List<EmailAttachment>
	{
		/// <summary>
		/// Shallow copy of collection
		/// </summary>
		/// <returns></returns>
		public AttachmentCollection Copy()
		{
			AttachmentCollection result = new AttachmentCollection();

			// Only the list is new; both lists hold the same EmailAttachment instances, so a
			// change to one attachment shows in both.
			for (int i = 0; i < this.Count; i++)
			{
				result.Add(this[i]);
			}
			return result;
		}

		/// <summary>
		/// Adds a new attachment to the list
		/// </summary>
		/// <param name="name"></param>
		/// <param name="fileData"></param>
		/// <returns></returns>
		public EmailAttachment Add(string name, object fileData)
		{
			EmailAttachment attachment = new EmailAttachment(name, fileData);
			this.Add(attachment);
			return attachment;
		}

		/// <summary>
		/// Adds a blank attachment to the list
		/// </summary>
		/// <returns></returns>
		public EmailAttachment Add()
		{
			EmailAttachment newRecipient = new EmailAttachment();
			this.Add(newRecipient);
			return newRecipient;
		}
	}

	/// <summary>
	/// FileData is an untyped object, so its content and format are up to the caller. The
	/// parameterless constructor sets it to an empty string, not null.
	/// </summary>
	[Serializable]
	public class EmailAttachment
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public EmailAttachment(): this(string.Empty, string.Empty, string.Empty) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name"></param>
		/// <param name="fileData"></param>
		public EmailAttachment(string name, object fileData) : this(name, fileData, string.Empty) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name"></param>
		/// <param name="fileData"></param>
		/// <param name="CID"></param>
		public EmailAttachment(string name, object fileData, string CID)
		{
			this.FileName = name;
			this.FileData = fileData;
			this.CID = CID;
		}

		/// <summary>
		/// File data
		/// </summary>
		private object fileData;
		public object FileData
		{
			get { return fileData; }
			set { fileData = value; }
		}

		// Public Fields
		public string FileName = string.Empty;
		public string CID = string.Empty; 
	}
}
