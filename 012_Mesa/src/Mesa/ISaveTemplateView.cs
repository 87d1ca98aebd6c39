/*
 * Declares what a save-template dialog must give its presenter: template fields that can be read
 * and written, display-only author and date values, and switches for details, editing, security
 * controls, saving and a busy message. CloseView ends the dialog and reports the outcome.
 */
using System.Collections.Generic;

namespace Mesa
{
    /// <summary>
    /// The view SaveTemplatePresenter fills and reads: the template's details and the save state.
    /// </summary>
    public interface ISaveTemplateView
    {
        string TemplateName { get; set; }
        string MailSubject { get; set; }
        int ObjectType { get; set; }
        string SenderName { get; set; }
        string SenderEmail { get; set; }
        string TabSection { get; set; }
        string Description { get; set; }
        bool Public { get; set; }
        bool Protected { get; set; }
        /// <summary>
        /// Write-only. The presenter only shows these values and never reads them back from the
        /// view.
        /// </summary>
        string Author { set; }
        string LastModified { set; }
        void LoadSections(List<string> sectionList);
        void ShowDetails(bool show);
        void EnableEditing(bool enable);
        void EnableSecurityControls(bool enable);
        void EnableSave(bool enable);
        void ShowBusyIndicator(string message);
        void HideBusyIndicator();
        void CloseView(bool success);
    }
}
