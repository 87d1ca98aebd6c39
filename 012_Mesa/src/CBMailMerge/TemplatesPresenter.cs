using System;
using System.Collections.Generic;
using System.Linq;
using MesaApi;
using Mesa;
using MesaUtilities;

namespace CBMailMerge
{
    /// <summary>
    /// Presenter for the template page of the mail-merge wizard. Initialize must run before any
    /// member that uses the API or the source presenter.
    /// </summary>
    public class TemplatesPresenter
    {
        #region Member variables
        private ITemplatesView _view;
        private Mesa.MesaApiUi _mesaApiUi;
        private SourcePresenter _sourcePresenter;

        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        private int _curObjectType = -1;
        private Dictionary<string, List<MergeTemplateInfo>> _sections = new Dictionary<string, List<MergeTemplateInfo>>();
        #endregion

        #region Construction & Destruction

        public TemplatesPresenter(ITemplatesView view)
        {
            _view = view;
        }
        #endregion 
 
        #region Properties


        /// <summary>
        /// Get the image manager from the api.
        /// </summary>
        public CBImageManager ImageManager
        {
            get
            {
                if (_mesaApiUi != null)
                    return _mesaApiUi.ImageManager;
                else
                    return null;
            }
        }

        /// <summary>
        /// Template selected
        /// </summary>
        public int TemplateId
        {
            // Returns -1 when nothing is selected, so callers can test for "no template" without a
            // null check.
            get
            {
                MergeTemplateInfo templateInfo = this.SelectedTemplateInfo;
                if (templateInfo != null)
                    return templateInfo.TemplateID;
                else
                    return -1;
            }
        }

        /// <summary>
        /// The selected template in the view
        /// </summary>
        /// 
        /// <returns name="MergeTemplateInfo">The merge template info object for the selected template</returns> 
        public MergeTemplateInfo SelectedTemplateInfo
        {
            get { return _view.SelectedTemplate; }
        }
        #endregion 

        #region Public Methods
        /// <summary>
        /// Initializes the view.
        /// </summary>
        public void Initialize(Mesa.MesaApiUi mesaApiUi, SourcePresenter sourcePresenter)
        {
            _mesaApiUi = mesaApiUi;
            _sourcePresenter = sourcePresenter;

            string regValue = string.Empty;
            // The view's own setting stays as it is unless the registry value exists; an
            // unparsable value counts as false.
            if (_mesaApiUi.RegistryGetKeyValue(_view.ViewName, "HidePublicTemplates", ref regValue))
                _view.HidePublicTemplates = MesaUtilsBase.ParseBoolean(regValue, false);
        }
        
        /// <summary>
        /// Enables or disable the "Next" button based on whether a template is selected
        /// </summary>
        /// <returns>Returns if the text in the control is valid</returns>
        public bool Validate()
        {
            // A selected template is the only condition for leaving this page.
            bool validated = (this.SelectedTemplateInfo != null);
            _view.PageValidated(validated);
            return validated;
        }


        /// <summary>
        /// Lists the templates of the source's object type, one tab a section, or says there are
        /// none.
        /// </summary>
        public void LoadTemplates()
        {
            _view.ClearTemplates();
            _view.ShowNoTemplatesMessage(false, string.Empty);
            MergeTemplateInfo[] templates = _requestManager.EMailMergeGetTemplatesList(_sourcePresenter.ObjectType, _view.HidePublicTemplates, null);
            foreach (IGrouping<string, MergeTemplateInfo> section in (templates ?? new MergeTemplateInfo[0]).GroupBy(t => t.Section ?? string.Empty))
                _view.LoadTemplatesInfo(section.Key, section.ToList());
            if (templates == null || templates.Length == 0)
                SetNoTemplatesMessage();
        }

        /// <summary>
        /// The message names the source object type: a positive type gives its singular name in
        /// lower case, -1 gives "generic", and any other value gives no name at all.
        /// </summary>
        public void SetNoTemplatesMessage()
        {
            string objectName = string.Empty;
            if (_sourcePresenter.ObjectType > 0)
            {
                SchemaObject[] objects = _requestManager.GetObjectTypeList(true, new int[] { _sourcePresenter.ObjectType });
                objectName = objects[0].SingularName.ToLower();
            }
            else if (_sourcePresenter.ObjectType == -1)
                objectName = "generic";

            // The space is added only when there is a name, so the message never has a double
            // space.
            if (!string.IsNullOrEmpty(objectName))
                objectName += " ";

            string filterText = string.Format("There are no {0}merge templates on the server", objectName);
            _view.ShowNoTemplatesMessage(true, filterText);
        }
        /// <summary>
        /// Opens the selected template in the template editor.
        /// </summary>
        public void OpenTemplate()
        {
            _view.DisplayTemplateEditor(_mesaApiUi, TemplateId);
        }

        /// <summary>
        /// Deletes the template after the user confirms.
        /// </summary>
        /// 
        /// <returns name="bool">A value indicating whether the template was deleted or not</returns> 
        public bool DeleteTemplate(MergeTemplateInfo templateToDelete)
        {
            if (templateToDelete == null)
                return false;

            string msg = string.Format("Are you sure you want to delete the template {0}?", templateToDelete.Name);

            // The template is deleted only after the user answers yes; true means the delete call
            // was made.
            if (_view.PromptYesNo(msg))
            {
                _mesaApiUi.MailMergeDeleteTemplate(templateToDelete.TemplateID);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the creator name based on the unique identifier
        /// </summary>
        /// <param name="creator">creator unique identifier</param>
        /// <returns>The name of the creator</returns> 
        public string GetCreatorName(Guid creator)
        {
            return _mesaApiUi.UserObjects.GetRoleName(creator);
        }
        #endregion
    }
}
