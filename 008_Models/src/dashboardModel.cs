/*
 * Dashboard content as arrays of quick links and buttons, each carrying an action type, an object
 * type and a query id.
 */
using MesaUtilities;

namespace Models
{
    public class dashboardModel {
        public dashboardLink[] Links { get; set; }
        public dashboardButton[] Buttons { get; set; }
    }

    public class dashboardLink {
        public int formulaId { get; set; }
        public string label { get; set; }
        public string value { get; set; }
        public int objecttype { get; set; }
        /// <summary>
        /// Read-only and always QuickFind, so nothing can set it, unlike dashboardButton.action,
        /// which callers assign.
        /// </summary>
        public QuickLinkType action => QuickLinkType.QuickFind;
        public int queryId { get; set; }
    }

    public class dashboardButton {
        public string label { get; set; }
        public QuickLinkType action { get; set; }
        public string image { get; set; }
        public int objecttype { get; set; }
        public int queryId { get; set; }
        public string link { get; set; }
        public string actionKey { get; set; }
    }
}
