/*
 * Wraps an Outlook interop mail item with its mail direction; both are set once in the constructor
 * and are read-only from outside.
 */
using MesaUtilities;
using Microsoft.Office.Interop.Outlook;

namespace ZenreZo.Models
{
    public class cbMailItem
    {
        public MailItem MailItem { get; private set; }
        public EMailDirection MailDirection { get; private set; }

        public cbMailItem(MailItem mailItem, EMailDirection mailDirection)
        {
            MailItem = mailItem;
            MailDirection = mailDirection;
        }
    }

}
