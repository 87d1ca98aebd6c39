/*
 * A list of EmailRecipient with shortcuts that create and append a recipient in one call, a copy
 * method, and "; "-joined text of all recipients or of one type. CBMail reads it through its
 * Recipients field when building a message.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MesaUtilities
{
    [Serializable()]
    public class RecipientCollection : List<EmailRecipient>
    {
        public RecipientCollection()
            : base()
        {
        }

        public RecipientCollection(int capacity)
            : base(capacity)
        {
        }
        
        public RecipientCollection(IEnumerable<EmailRecipient> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// The copy is a new list holding the same recipient objects, so an edit to a recipient
        /// shows in both lists.
        /// </summary>
        public RecipientCollection Copy()
        {
            RecipientCollection result = new RecipientCollection();
            for (int i = 0; i < this.Count; i++)
            {
                result.Add(this[i]);
            }
            return result;
        }

        /// <summary>
        /// Appends a blank recipient and returns it for the caller to fill in.
        /// </summary>
        public EmailRecipient Add()
        {
            EmailRecipient result = new EmailRecipient();
            base.Add(result);
            return result;
        }

        public EmailRecipient Add(string address, string name)
        {
            EmailRecipient result = new EmailRecipient(address, name);
            base.Add(result);
            return result;
        }

        public EmailRecipient Add(string address, string name, RecipientType type)
        {
            EmailRecipient result = new EmailRecipient(address, name, type);
            base.Add(result);
            return result;
        }

        /// <summary>
        /// Recipients of other types are skipped, and so are those whose ToString is empty.
        /// Separators therefore appear only between real entries, as in "a; b".
        /// </summary>
        public string GetRecipientString(RecipientType type)
        {
            StringBuilder output = new StringBuilder();
            if (this.Count > 0)
            {
                string hold = string.Empty;
                EmailRecipient recipient = null;
                for (int i = 0; i < this.Count; i++)
                {
                    recipient = this[i];
                    if (recipient.Type == type)
                    { 
                        hold = recipient.ToString();
                        if (!string.IsNullOrEmpty(hold))
                        {
                            if (output.Length > 0)
                            {
                                output.Append("; ");
                            }
                            output.Append(hold);
                        }
                    }

                }
            }

            return output.ToString();
        }

        /// <summary>
        /// Joins every recipient the same way, whatever its type.
        /// </summary>
        public string GetRecipientString()
        {
            StringBuilder output = new StringBuilder();
            if (this.Count > 0)
            {
                string hold = string.Empty;
                for (int i = 0; i < this.Count; i++)
                {
                    hold = this[i].ToString();
                    if (!string.IsNullOrEmpty(hold))
                    {
                        if (output.Length > 0)
                        {
                            output.Append("; ");
                        }
                        output.Append(hold);
                    }
                }
            }
            return output.ToString();
        }
    }
}
