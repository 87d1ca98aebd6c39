/*
 * Groups mail merge templates into named sections for one view.
 */
using MesaUtilities;

namespace Models{
    public class MailMergeTemplateViewModel {
        public MailMergeSection[] Sections { get; set; }
    }

    public class MailMergeSection {
        public string Section { get; set; }
        public MailMergeTemplate[] Templates { get; set; }
    }
}
