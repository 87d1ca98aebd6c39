/*
 * Collects the delivery settings of the merge wizard: e-mail or HTML document, sender, subject,
 * and which fields of the source object type hold the recipient's name and address. Initialize
 * checks whether the server has mail configured and loads the user's sender settings. Loaded
 * builds the name and e-mail field lists for the object type chosen on the source page and
 * restores saved field choices. Validate copies the view's values into fields that CommitPresenter
 * reads. Leaving saves the field choices to the registry, per object type, for the next run.
 */
using System;
using System.Collections.Generic;
using Mesa;
using MesaUtilities;
using FindObject;

namespace CBMailMerge
{
	public class TargetPresenter
	{
		ITargetView _view;
		WizardPresenter _wizardPresenter;
		SourcePresenter _sourcePresenter;
		MesaApiUi _mesaApiUi;
		/// <summary>
		/// Defaults to Email and changes only through TargetChanged.
		/// </summary>
		Target _target = Target.Email;
		/// <summary>
		/// These four are snapshots copied from the view by Validate and read by CommitPresenter.
		/// </summary>
		string _senderName;
		string _senderEmail;
		string _recipientNameField;
		string _recipientEmailField;

		public TargetPresenter(ITargetView view)
		{
			_view = view;
		}

        public void Initialize(MesaApiUi mesaApiUi, WizardPresenter wizardPresenter)
        {
            _mesaApiUi = mesaApiUi;

            // Runs before _wizardPresenter is assigned; it uses only the API and the view.
            EnableMailSettings();

            _wizardPresenter = wizardPresenter;
            _sourcePresenter = wizardPresenter.SourcePresenter;
            LoadSenderInformation();
        }

		private void EnableMailSettings()
		{
			if (MesaApiUi.ValidAPI(_mesaApiUi))
			{
				bool mailEnabled = _mesaApiUi.MailConfigured;
				_view.MailEnabledOnServer(mailEnabled);

				// Without mail configured on the server, the view is shown HTMLDoc, while _target
				// itself stays as it is until TargetChanged is called.
				if(mailEnabled)	
					_view.UpdateTarget(_target);
				else
					_view.UpdateTarget(Target.HTMLDoc);
			}
		}

        public void Loaded()
        {
            // A zero or negative type, such as the -1 that SourcePresenter uses when a registry
            // value does not parse, stops the page from loading.
            if (_sourcePresenter.ObjectType <= 0)
                throw new ArgumentOutOfRangeException("objectType", "Invalid item type provided");

            LoadFields();

            MergeTemplateInfo mergeTemplateInfo = _wizardPresenter.TemplatesPresenter.SelectedTemplateInfo;

            // Subject and sender come from the selected template and are sent after the
            // user-setting sender values passed to the view during Initialize.
            _view.LoadSubject(_sourcePresenter.ObjectType, mergeTemplateInfo.Subject);
            _view.LoadSenderInformation(mergeTemplateInfo.EmailAddress, mergeTemplateInfo.SenderName);
        }

        public bool Validate()
        {
            // Only the e-mail target needs checks; the HTML document target always validates.
            if (_target == Target.Email)
            {
                _senderName = _view.SenderName;
                _senderEmail = _view.SenderEmail;
                _recipientNameField = _view.RecipientNameField;
                _recipientEmailField = _view.RecipientEmailField;

                // The sender address must match the pattern in IsValidEmail, and a recipient
                // e-mail field must be chosen.
                if (!IsValidEmail())
                {
                    return false;
                }

                if (string.IsNullOrEmpty(_view.FieldIdMail))
                    return false;
            }

            return true;
        }

        public Target Target
        {
            get { return _target; }
        }

        public void TargetChanged(Target target)
        {
            _target = target;
            bool enableMailSettings = _target == Target.Email ? true : false;
            _view.EnableMailSettings(enableMailSettings);
        }

        /// <summary>
        /// Subject, FieldIdMail and FieldIdName are read from the view on each access, unlike the
        /// snapshot values.
        /// </summary>
        public string Subject
        {
            get { return _view.Subject; }
        }

        public string SenderName
        {
            get { return _senderName; }
        }

        public string SenderEmail
        {
            get { return _senderEmail; }
        }

        public string RecipientNameField
        {
            get { return _recipientNameField; }
        }

        public string RecipientEmailField
        {
            get { return _recipientEmailField; }
        }

        public string FieldIdMail
        {
            get { return _view.FieldIdMail; }
        }

        public string FieldIdName
        {
            get { return _view.FieldIdName; }
        }

        private bool IsValidEmail()
        {
            string regExp = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            System.Text.RegularExpressions.Regex emailAdd = new System.Text.RegularExpressions.Regex(regExp);

            if (emailAdd.IsMatch(_senderEmail))
            {
                return true;
            }

            return false;
        }

        void LoadFields()
        {
            List<Field> nameFields = null;

            nameFields = GetAllFields(true);
            _view.LoadNameFields(nameFields);

            List<Field> mailFields = null;
            bool showMailTypes = true;

            mailFields = GetMailFields();

            // With no e-mail-type fields the full list is shown, and null is passed on so that no
            // default e-mail field is taken from that list.
            if (mailFields.Count <= 0)
            {
				//show all mail fields
                mailFields = GetAllFields(false);
                showMailTypes = false;
            }

            _view.LoadMailFields(mailFields);

            if (!showMailTypes)
                mailFields = null;

            LoadFieldValues(mailFields);
        }

		//Show only certain types
		public List<Field> GetMailFields()
        {
            List<Field> mailFields = GetFields(true);

            // The "<Show all fields>" sentinel goes last, so mailFields[0] stays a real field;
            // MailFieldSelected recognises the sentinel by ItemType -2.
            if (mailFields.Count > 0)
            {
				Field field = new Field();
                field.DisplayAs = "<Show all fields>";
                field.ItemType = -2;
                mailFields.Add(field);
            }

            return mailFields;
        }
		
        //Show all mail fields
        public List<Field> GetAllFields(bool addNoneOption)
        {
	        List<Field> fields = GetFields(false);

	        if (addNoneOption)
	        {
				Field field = new Field();
				field.DisplayAs = "<None>";
				field.ItemType = -1;
				// "<None>" is inserted first with ItemType -1, so leaving the name field unset is
				// also a choice.
				fields.Insert(0, field);
	        }

	        return fields;
        }

        private List<Field> GetFields(bool emailFilter)
        {
            List<Field> fields = null;
            // The field list comes from a FindObject built for the source page's object type.
            FindObject.FindObject findObject = new FindObject.FindObject(_sourcePresenter.ObjectType, _mesaApiUi);

            fields = new List<Field>(findObject.Fields.Count);
            Field field = null;
            for (int i = 0; i < findObject.Fields.Count; i++)
            {
                field = findObject.Fields[i];
                if (ValidField(field, emailFilter))
                    fields.Add(field);
            }

            return fields;
        }

        private bool ValidField(Field field, bool emailFilter)
        {
            bool isAllowed = IsFieldAllowed(field);

            if (isAllowed && emailFilter)
                isAllowed = field.CtrlType == 6; //Email field

            return isAllowed;
        }

        private bool IsFieldAllowed(Field field)
        {
            // Rejects any field whose ItemType is 1 through 6. Other fields pass when Chain is
            // empty, or when no comma-separated part starts with "[", e.g. "12,34" passes and
            // "12,[3]" fails.
            if (!(field.ItemType != 1 && field.ItemType != 2 && field.ItemType != 5 && field.ItemType != 6 && field.ItemType != 3) || field.ItemType == 4)
            {
                return false;
            }
            else if (field.Chain.Length == 0)
            {
                return true;
            }
            else
            {
                string[] chainTest = field.Chain.Split(',');

                foreach (string chainValue in chainTest)
                {
                    if (chainValue.StartsWith("["))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        void LoadFieldValues(List<Field> mailFields)
        {
            string key = string.Empty;
            key = string.Format("RecipientNameField_{0}", _sourcePresenter.ObjectType);
            // Saved choices are stored per object type under keys that Leaving writes, e.g.
            // RecipientNameField_4 for type 4.
            string recipientNameField = _mesaApiUi.RegistryGetKeyValue("MailMerge", key);
            // Defaults take the form "type,-1,number", e.g. "4,-1,1500" for type 4.
            if (string.IsNullOrEmpty(recipientNameField))
            {
                //For users, default to the name field; otherwise use description field
                if (_sourcePresenter.ObjectType == 4)
                    recipientNameField = string.Format("{0},-1,{1}", _sourcePresenter.ObjectType, 1500);
                else
                    recipientNameField = string.Format("{0},-1,{1}", _sourcePresenter.ObjectType, 1026);
            }

            _view.FieldIdName = recipientNameField;

            key = string.Format("RecipientMailField_{0}", _sourcePresenter.ObjectType);
            string recipientMailField = _mesaApiUi.RegistryGetKeyValue("MailMerge", key);

            if (string.IsNullOrEmpty(recipientMailField))
            {
                // Types 3 and 4 have a fixed default; other types fall back to the first
                // e-mail-type field, or stay empty when none was found.
                if ((_sourcePresenter.ObjectType == 4) 
                	|| (_sourcePresenter.ObjectType == 3))
                    recipientMailField = string.Format("{0},-1,{1}", _sourcePresenter.ObjectType, 1259);

                if (string.IsNullOrEmpty(recipientMailField) && mailFields != null && mailFields.Count > 0)
                    recipientMailField = mailFields[0].ToReportingArgs();
            }

            _view.FieldIdMail = recipientMailField;
        }

        void LoadSenderInformation()
        {
            string senderName = string.Empty;
            string senderEmail = string.Empty;

            string returnValue = string.Empty;

            // Each setting is used only when GetUserSetting reports success; otherwise that value
            // stays empty.
            if (_mesaApiUi.GetUserSetting("SMTPFrom", ref returnValue))
                senderEmail = returnValue;

            if (_mesaApiUi.GetUserSetting("SMTPName", ref returnValue))
                senderName = returnValue;

            _view.LoadSenderInformation(senderEmail, senderName);
        }

        public void MailFieldSelected(Field field)
        {
            if (field != null)
            {
                // Choosing the sentinel entry replaces the mail list with every allowed field,
                // without the <None> entry.
                if (field.ItemType == -2)
                {
                    List<Field> fields = GetAllFields(false);
                    _view.LoadMailFields(fields);
                }
            }
        }

        /// <summary>
        /// Saves the current field choices for this object type so that LoadFieldValues restores
        /// them on the next run.
        /// </summary>
        public void Leaving()
        {
            string key = string.Empty;

            key = string.Format("RecipientMailField_{0}", _sourcePresenter.ObjectType);
            _mesaApiUi.RegistrySetKeyValue("MailMerge", key, _view.FieldIdMail);

            key = string.Format("RecipientNameField_{0}", _sourcePresenter.ObjectType);
            _mesaApiUi.RegistrySetKeyValue("MailMerge", key, _view.FieldIdName);
        }
	}
}
