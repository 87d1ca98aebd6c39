/*
 * Connects a save-template view to a MergeTemplateInfo. The constructor checks its inputs, loads
 * the object type's tab sections into the view, and copies the template's values and permissions
 * into it. SaveNoWait copies the view back into the template on the calling thread and then saves
 * on a BackgroundWorker, whose progress drives the view's busy indicator. On success the saved
 * template, with its id, replaces Template and the view closes with true; on error the exception
 * is handled and the view stays open. Cancel closes at once when idle, or requests cancellation
 * while a save is running.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using MesaApi;
using MesaUtilities;
using Domain;

namespace Mesa
{
  public class SaveTemplatePresenter
  {
    ISaveTemplateView _view;
    MesaApiUi _mesaApiUI;

    MergeTemplateInfo _template;
    public MergeTemplateInfo Template
    {
      get { return _template; }
    }

    /// <summary>
    /// Replaced by a fresh worker for each save; Cancel and SaveNoWait's busy check look at the
    /// current one.
    /// </summary>
    private BackgroundWorker _worker = new BackgroundWorker();

    public SaveTemplatePresenter(ISaveTemplateView view, object api, MergeTemplateInfo template)
    {
      _view = view;
      _mesaApiUI = api as MesaApiUi;
      // The api is cast with as, so an object of another type reaches MesaApi.ValidAPI as null; a
      // rejected api or a null template throws before any view call.
      if (!MesaApi.ValidAPI(_mesaApiUI)) throw new ArgumentNullException("api", "Invalid API provided for saving template.");
      if (template == null) throw new ArgumentNullException("template", "Invalid template provided for saving.");
      _template = template;

      // Sections are loaded into the view before LoadValues assigns TabSection.
      List<string> tabSections = _mesaApiUI.MailMergeGetTemplateSections(_template.ObjectType);

      _view.LoadSections(tabSections);

      LoadValues();
    }

    void LoadValues()
    {
      _view.TemplateName = _template.Name;
      _view.ObjectType = _template.ObjectType;
      _view.MailSubject = _template.Subject;
      _view.SenderName = _template.SenderName;
      _view.SenderEmail = _template.EmailAddress;
      _view.TabSection = _template.Section;
      _view.Description = _template.Description;
      _view.Public = _template.Public;
      _view.Protected = _template.Protected;

      bool canEdit = true;
      bool canSecureEdit = true;

      // A positive TemplateID marks a stored template; a new template skips the details panel and
      // keeps both edit flags true.
      if (_template.TemplateID > 0)
      {
        _view.ShowDetails(true);
        Guid author = _template.Creator;
        // An empty creator is shown as the current user.
        if (author == Guid.Empty) author = _mesaApiUI.MyInformation.UserId;
        _view.Author = _mesaApiUI.UserObjects.GetRoleName(author);
        DateTime dt = _template.ModifiedDate;
        // DateTime.MinValue is shown as an empty string; any other date uses the "f" format, a
        // long date with a short time.
        if (dt != DateTime.MinValue)
          _view.LastModified = dt.ToString("f");
        else
          _view.LastModified = string.Empty;
        
        canEdit = _template.CanEdit(_mesaApiUI.MyInformation.UserId, _mesaApiUI.IsUserAdmin());
        // Security editing is checked only when ordinary editing is allowed, so it is never
        // enabled without edit rights.
        canSecureEdit = canEdit;
        if (canEdit)
          canSecureEdit = _template.CanEditSecurity(_mesaApiUI.MyInformation.UserId, _mesaApiUI.IsUserAdmin());
      }
      else
      {
        _view.ShowDetails(false);
      }

      _view.EnableEditing(canEdit);
      _view.EnableSecurityControls(canSecureEdit);

      ValidateForm();
    }

    public void SaveNoWait()
    {
      // A second call while a save is running is ignored, not queued.
      if (_worker.IsBusy) return;

      _worker = new BackgroundWorker();
      _worker.WorkerReportsProgress = true;
      _worker.WorkerSupportsCancellation = true;
      _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
      _worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
      _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);

      // The view is read here, on the caller's thread, so the worker touches only the template
      // object.
      UpdateTemplateFromView();

      _worker.RunWorkerAsync(_template);
    }

    // Saves the template on the server; the result is the template with the id it was saved under.
    void _worker_DoWork(object sender, DoWorkEventArgs e)
    {
      MergeTemplateInfo template = e.Argument as MergeTemplateInfo;
      _worker.ReportProgress(0, "Saving template");
      int templateId = _mesaApiUI.MailMergeSaveTemplate(template);
      // A negative id becomes an exception, which the worker passes to RunWorkerCompleted as
      // e.Error.
      if (templateId < 0) throw new InvalidOperationException("The template could not be saved.");
      template.TemplateID = templateId;
      e.Result = template;
    }

    void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      string message = e.UserState.ParseString();
      // A null or empty message leaves the indicator unchanged.
      if (!string.IsNullOrEmpty(message)) _view.ShowBusyIndicator(message);
    }

    void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // The indicator is hidden first, whatever the outcome.
      _view.HideBusyIndicator();

      if (e.Error != null)
      {
        // The view stays open, and Template keeps the object carrying the view's values and its
        // old TemplateID.
        CustomExceptionHandler.HandleException(e.Error, false, true);
      }
      else if (!e.Cancelled)
      {
        // Template now holds the object returned by the worker, with the saved id.
        _template = e.Result as MergeTemplateInfo;
        _view.CloseView(true);
      }
    }

    public void Cancel()
    {
      if (_worker.IsBusy)
      {
        _view.ShowBusyIndicator("Cancelling");

        // CancelAsync only sets a request flag; the view stays open until the worker finishes and
        // RunWorkerCompleted runs.
        _worker.CancelAsync();
      }
      else
      {
        _view.CloseView(false);
      }
    }

    public void NameDidChange()
    {
      ValidateForm();
    }

    private bool ValidateForm()
    {
      bool valid = false;

      // A non-empty name is the only requirement; an empty name disables Save.
      if (!string.IsNullOrEmpty(_view.TemplateName))
      {
        valid = true;
      }

      _view.EnableSave(valid);

      return valid;
    }

    /// <summary>
    /// Saves the current values in the interface into the template
    ///   so saving can occur in another thread
    /// </summary>
    private void UpdateTemplateFromView()
    {
      // TemplateID, Creator and ModifiedDate are not taken from the view and keep their loaded
      // values.
      _template.Name = _view.TemplateName;
      _template.ObjectType = _view.ObjectType;
      _template.Subject = _view.MailSubject;
      _template.SenderName = _view.SenderName;
      _template.EmailAddress = _view.SenderEmail;
      _template.Description = _view.Description;
      _template.Section = _view.TabSection;
      _template.Public = _view.Public;
      _template.Protected = _view.Protected;
    }



  }
}
