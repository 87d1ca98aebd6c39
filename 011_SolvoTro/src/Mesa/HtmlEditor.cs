/*
 * Hosts an HtmlEditorCtrl in a form for editing HTML, either a plain document or a stored merge
 * template. The constructors pick the starting content: an empty page, given HTML, or a template
 * id that OnLoad fetches from the server in 64 KB chunks. Saves raised by the control go through
 * OnSaveTemplate. Save As and templates without an id go through a dialog and are saved at once,
 * while other saves run in the background behind an indicator whose Done event brings control back
 * to OnSaveTemplateDone. After a successful save, SaveBody uploads the HTML and the template is
 * reloaded, and closing is cancelled whenever the control's CheckForSave returns false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GartaTec;
using MesaUtilities;
using MesaApi;

using Infragistics.Win.UltraWinTree;
using Reporting = GartaTec;

namespace Mesa
{
    public class HtmlEditor : System.Windows.Forms.Form
    {
        #region private globals

        private const string _TITLE = "Torlaro HTML Editor";
        MRUFormPosition _mruPosition;

        /// <summary>
        /// Hidden overlay shown only while a background save runs; its Done event is wired to
        /// OnSaveTemplateDone.
        /// </summary>
        SaveTemplateIndicator _saveIndicator;

        #region Designer data
            private HtmlEditorCtrl editor;
        #endregion Designer data

        #endregion

        /// <summary>
        /// These properties forward to the embedded control, which exists only after Initialize,
        /// the first call in every constructor.
        /// </summary>
        public bool HideFieldStyleSheet
        {
            get { return editor.HideFieldStyleSheet; }
            set { editor.HideFieldStyleSheet = value; }
        }

        public MesaApiUi MesaApiUi
        {
            get { return editor.MesaApiUi; }
            set { editor.MesaApiUi = value; }
        }

        public bool UserSingleLineSetting
        {
            get { return editor.UserSingleLineSetting; }
            set { editor.UserSingleLineSetting = value; }
        }

        private bool _openExistingFileAtStart = false;
        /// <summary>
        /// -1 means nothing to open; only the int constructor sets it, and OnLoad acts only on
        /// values of zero or more.
        /// </summary>
        private int _templateToOpen = -1;
        
        //Required designer variable.
        private System.ComponentModel.IContainer components = null;
      

        public HtmlEditor()
        {
            Initialize();
            editor.LoadHtml("<html><head></head><body></body></html>"); 
        }

        public HtmlEditor(string htmlBody)
        {
            Initialize();
            editor.LoadHtml(htmlBody);
        }

        /// <summary>
        /// The template is not fetched here but in OnLoad, when the form loads.
        /// </summary>
        public HtmlEditor(int templateId)
        {
            Initialize();
            _templateToOpen = templateId;
        }

        private void OnSaveTemplate(object sender, SaveTemplateEventArgs e)
        {
            // Kept so a cancelled dialog can put back the id that SaveAppend clears.
            int templateId = e.TemplateInfo.TemplateID;

            if (e.Type == SaveType.SaveAppend)
            {
                // Clearing the id sends SaveAppend down the dialog path as a new template; for
                // example, id 12 becomes -1, and if the dialog is cancelled it is 12 again.
                e.TemplateInfo.TemplateID = -1;
            }

            if ((e.Type == SaveType.SaveAs) || (e.TemplateInfo.TemplateID < 0))
            {
                using (SaveTemplateView view = new SaveTemplateView(MesaApiUi, e.TemplateInfo))
                {
                    if (e.Type == SaveType.SaveAs)
                    {
                        view.AuthorInfo = true;
                    }
                    if (view.ShowDialog(ParentForm) == DialogResult.OK)
                    {
                        SaveBody(e.TemplateInfo);
                        editor.ReloadTemplate();
                    }
                    else
                    {
                        // restore the requested template id
                        e.TemplateInfo.TemplateID = templateId;
                    }
                }
            }
            else
			{
				// The editor stays disabled and out of design mode until OnSaveTemplateDone, so
				// the user cannot edit while the save runs.
				editor.Enabled = false;
				editor.SetDesignMode(false);

				_saveIndicator.Show();
                _saveIndicator.BringToFront();

				// Returns without waiting; completion arrives through the indicator's Done event.
				_saveIndicator.SaveNoWait(MesaApiUi, e.TemplateInfo);
			}
        }

        private void OnSaveTemplateDone(object sender, SaveTemplateEventArgs e)
        {
            // Done may be raised off the UI thread, so the call is re-posted with Invoke before
            // any control is touched.
            if (InvokeRequired == true)
            {
                this.Invoke(new SaveTemplateEventHandler(OnSaveTemplateDone), new object[] { sender, e });
            }
            else
            {
				_saveIndicator.Hide();
				editor.Enabled = true;
				editor.SetDesignMode(true);
                // The body is uploaded only if the details were saved, but the template is
                // reloaded either way.
                if (e.Success)
                    SaveBody(e.TemplateInfo);
                editor.ReloadTemplate();
            }
        }

        private void Initialize()
        {
            InitializeComponent();

            editor.DocumentLoaded += new HtmlEditorCtrl.DocumentLoadedDelegate(OnDocumentLoaded);

            _mruPosition = new MRUFormPosition(this, "HtmlEditor");

            this.SuspendLayout();
            _saveIndicator = new SaveTemplateIndicator();
			_saveIndicator.Location = new Point(5, 60);
            _saveIndicator.Anchor = (AnchorStyles.Left | AnchorStyles.Top);
            _saveIndicator.Visible = false;
            _saveIndicator.Done += new SaveTemplateEventHandler(OnSaveTemplateDone);
            Controls.Add(_saveIndicator);
            this.ResumeLayout();

            // Subscribed last, after _saveIndicator exists, because OnSaveTemplate uses the
            // indicator.
            editor.SaveTemplate += new SaveTemplateEventHandler(OnSaveTemplate);
        }

        private void OnDocumentLoaded(object sender, EventArgs args)
        {
            // The template name wins over the file name; for a template named "Invoice" the title
            // becomes "Torlaro HTML Editor - Invoice".
            string caption = string.Empty;
            if (string.IsNullOrEmpty(editor.TemplateName) == false)
            {
                caption = editor.TemplateName;
            }
            else if (string.IsNullOrEmpty(editor.FileName) == false)
            {
                caption = editor.FileName;
            }

            if (string.IsNullOrEmpty(caption) == false)
            {
                Text = string.Format("{0} - {1}", _TITLE, caption);
            }
            else
            {
                Text = _TITLE;
            }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            if (_templateToOpen >= 0)
                OpenTemplate(_templateToOpen);
        }

        /// <summary>Loads a saved template's details and its body, read in chunks.</summary>
        private void OpenTemplate(int templateId)
        {
            // Any error goes to CustomExceptionHandler, and the editor keeps its earlier content.
            try
            {
                Domain.CBRestRequestManager requestManager = OutlookRequestManager.Instance;
                MergeTemplateInfo info = requestManager.GetMailMergeTemplate(templateId);
                System.Collections.Generic.List<byte> body = new System.Collections.Generic.List<byte>();
                MesaFile chunk;
                do
                {
                    // Each request starts at offset body.Count and asks for up to 65536 bytes,
                    // keeping only BytesRead bytes; for a FileSize of 150000 with full reads, that
                    // is 65536, 65536 and 18928 bytes.
                    chunk = requestManager.GetMergeTemplateData(templateId, body.Count, 64 * 1024);
                    body.AddRange(System.Linq.Enumerable.Take(chunk.FileContents_Bytes, (int)chunk.BytesRead));
                } while (chunk.BytesRead > 0 && body.Count < chunk.FileSize);
                // The details are set before LoadHtml, since OnDocumentLoaded reads TemplateName
                // for the title.
                editor.TemplateInfo = info;
                editor.ObjectType = info.ObjectType;
                editor.TemplateName = info.Name;
                editor.LoadHtml(System.Text.Encoding.UTF8.GetString(body.ToArray()));
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>The saved template is the one edited from now on; its body goes to the server after its details.</summary>
        private void SaveBody(MergeTemplateInfo info)
        {
            // Set before the upload, so the editor points at the saved template even if sending
            // the UTF-8 body fails.
            editor.TemplateInfo = info;
            try
            {
                OutlookRequestManager.Instance.SetMergeTemplateData(info.TemplateID, System.Text.Encoding.UTF8.GetBytes(editor.GetRawHtml()), false);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        private void HtmlEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing goes ahead only if CheckForSave agrees; the control is then told the form is
            // closing.
            if (!editor.CheckForSave())
            {
                e.Cancel = true;
            }
            else
            {
                editor.FormClosing = true;
            }
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose, not from the finalizer path.
            if(disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
	
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HtmlEditor));
            this.editor = new Mesa.HtmlEditorCtrl();
            this.SuspendLayout();
            // 
            // editor
            // 
            this.editor.BackColor = System.Drawing.SystemColors.Control;
            this.editor.BodyHtml = "";
            this.editor.BodyText = null;
            this.editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editor.EditorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.editor.EditorForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.editor.FontName = null;
            this.editor.FontSize = Mesa.FontSize.NA;
            this.editor.HideFieldStyleSheet = false;
            this.editor.HideMainMenu = false;
            this.editor.Location = new System.Drawing.Point(0, 0);
            this.editor.MesaApiUi = null;
            this.editor.Name = "editor";
            this.editor.ObjectType = -1;
            this.editor.PlainTextEditorText = "";
            this.editor.Size = new System.Drawing.Size(566, 441);
            this.editor.TabIndex = 1;
            // 
            // HtmlEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(566, 441);
            this.Controls.Add(this.editor);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(132, 167);
            this.Name = "HtmlEditor";
            this.Text = "HTML Editor";
            this.Load += new System.EventHandler(this.OnLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HtmlEditor_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion
   }
}
