/*
 * Holds one email address, optionally linked to a related item by Guid, type code and name, so
 * addresses can be kept apart from contacts. It can be built empty, from a string, or from a
 * DataRow. Equals and GetHashCode look only at Address, so ContainsAddress can find a match with a
 * bare probe object through List.Contains. GetEmailList turns a query table into a list, and
 * ToRecipient turns an entry into an EmailRecipient for sending.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace MesaUtilities
{
    /// <summary>
    /// This object is to separate email addresses from contacts.
    /// </summary>
    public class EmailAddress : System.IEquatable<EmailAddress>
    {
        /// <summary>
        /// Stays -1 unless the row has an emailid column that parses; -1 is also the fallback
        /// ParseInteger gets when parsing fails.
        /// </summary>
        private int _id = -1;
        private string _address = string.Empty;
        private Guid _relatedItem = Guid.Empty;
        /// <summary>
        /// -1 by default; ToRecipient compares this code with the Contact and Candidate values to
        /// choose how the recipient name is built.
        /// </summary>
        private int _relatedType = -1;
        private string _relatedName = string.Empty;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public Guid RelatedItem
        {
            get { return _relatedItem; }
            set { _relatedItem = value; }
        }

        public int RelatedType
        {
            get { return _relatedType; }
            set { _relatedType = value; }
        }

        public string RelatedName
        {
            get { return _relatedName; }
            set { _relatedName = value; }
        }

        public EmailAddress()
        {
        }

        public EmailAddress(string address)
        {
            _address = address;
        }

        /// <summary>
        /// Each column is read only if it exists, so a row from a query that selects fewer columns
        /// leaves the other fields at their defaults; a null row gives the same result as the empty
        /// constructor.
        /// </summary>
        public EmailAddress(DataRow row)
        {
            if (row != null)
            {
                if (row.Table.Columns.Contains("emailid"))
                {
                    _id = MesaUtilsBase.ParseInteger(row["emailid"], -1);
                }
                if (row.Table.Columns.Contains("emailaddress"))
                {
                    _address = MesaUtilsBase.ParseString(row["emailaddress"]);
                }
                if (row.Table.Columns.Contains("relatedid"))
                {
                    _relatedItem = MesaUtilsBase.ParseGuid(row["relatedid"]);
                }
                if (row.Table.Columns.Contains("relatedname"))
                {
                    _relatedName = MesaUtilsBase.ParseString(row["relatedname"]);
                }
                if (row.Table.Columns.Contains("relatedtype"))
                {
                    _relatedType = MesaUtilsBase.ParseInteger(row["relatedtype"], -1);
                }
            }
        }


        public override int GetHashCode()
        {
            // The hash code is taken from Address alone, ignoring case, to agree with Equals.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(_address ?? string.Empty);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EmailAddress);
        }

        /// <summary>
        /// Id and the related fields are ignored, so two entries for different related items that
        /// share one address compare equal.
        /// </summary>
        public bool Equals(EmailAddress compare)
        {
            if (compare == null) return false;
            return MesaUtilsBase.StringsAreEqual(compare.Address, _address);
        }

        /// <summary>
        /// Returns null, not an empty list, when the table is null or has no emailaddress column.
        /// Rows with a null or empty address are dropped, so the count can be lower than
        /// Rows.Count.
        /// </summary>
        public static List<EmailAddress> GetEmailList(DataTable table)
        {
            List<EmailAddress> list = null;
            if (table != null)
            {
                if (table.Columns.Contains("emailaddress"))
                {
                    list = new List<EmailAddress>(table.Rows.Count);
                    EmailAddress address = null;
                    for (int ctr = 0; ctr < table.Rows.Count; ctr++)
                    {
                        address = new EmailAddress(table.Rows[ctr]);
                        if(!string.IsNullOrEmpty(address.Address))
                        {
                            list.Add(address);
                        }
                    }
                }
            }
            return list;
        }

        public static bool ContainsAddress(List<EmailAddress> emailList, EmailRecipient recipient)
        {
            if (recipient == null)
                return false;
            return ContainsAddress(emailList, recipient.Address);
        }

        /// <summary>
        /// The probe holds only the address, and Contains calls Equals on each element, so the
        /// match depends on Address alone. A null list gives false.
        /// </summary>
        public static bool ContainsAddress(List<EmailAddress> emailList, string addressToFind)
        {
            if (emailList == null) return false;
            EmailAddress e = new EmailAddress(addressToFind);
            return emailList.Contains(e);
        }

        public EmailRecipient ToRecipient()
        {
            return ToRecipient(RecipientType.To);
        }

        public EmailRecipient ToRecipient(RecipientType type)
        {
            EmailRecipient e = new EmailRecipient();
            e.Address = _address;
            e.Type = type;
            // For Contact or Candidate types the stored name goes through ParseName; for every
            // other type, including the default -1, it is copied unchanged.
            if (_relatedType == (int)ObjectType.Contact || _relatedType == (int)ObjectType.Candidate)
            {
                e.Name = MesaUtilsBase.ParseName(_relatedName, false);
            }
            else
            {
                e.Name = _relatedName;
            }
            return e;
        }
    }
}
