/*
 * Summarizes the wizard's choices for the commit view and then starts the mail merge in two
 * stages. First RunStoredQueryNoWait or UploadResultsNoWait builds a server-side result set on a
 * BackgroundWorker and stores its id in the SourcePresenter's FindResultsID. The caller's
 * completion handler then calls StartMerge, which reads that id together with the selected
 * template and the TargetPresenter settings, and records the merge id and batch id the server
 * returns. Initialize must run before Loaded or StartMerge, because both read the sibling
 * presenters it caches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Mesa;
using MesaUtilities;
using Domain;
using FindObject;
using Infragistics.Win.UltraWinGrid;


// Summary:
//      Presenter for 'Commit' view
namespace CBMailMerge
{
    public class CommitPresenter
    {
        private ICommitView _view;
        private MesaApiUi _mesaApiUi;
        private WizardPresenter _wizardPresenter;
        private SourcePresenter _sourcePresenter;
        private TargetPresenter _targetPresenter;
        /// <summary>
        /// Reused across calls to Loaded, which clears it first so that repeated visits to the page
        /// do not accumulate rows.
        /// </summary>
        private SummaryList _summaryList = new SummaryList();
        /// <summary>
        /// Stays -1 until StartMerge stores the server's result; ProgressPresenter reads it through
        /// MailMergeID to poll status and to download the merged file.
        /// </summary>
        private int _mailMergeID = -1;
        private Guid _batchId = Guid.Empty;
        /// <summary>
        /// Shared by both NoWait methods, so at most one result-set job runs at a time.
        /// </summary>
        private BackgroundWorker _backgndWorker;

        public CommitPresenter(ICommitView view)
        {
            _view = view;
        }

        public void Initialize(MesaApiUi mesaApiUi, WizardPresenter wizardPresenter)
        {
            _mesaApiUi = mesaApiUi;
            _wizardPresenter = wizardPresenter;
            _sourcePresenter = _wizardPresenter.SourcePresenter;
            _targetPresenter = _wizardPresenter.TargetPresenter;
        }

        public void Loaded()
        {
            _summaryList.Clear();
            // The stored query row appears only when a query has been chosen; the destination row
            // always appears, using the enum member's description text.
            if (_wizardPresenter.SourcePresenter.StoreQueryInfo != null)
                _summaryList.Add(new SummaryProperty("Stored Query:", _sourcePresenter.StoreQueryInfo.ToString()));
            _summaryList.Add(new SummaryProperty("Destination:", GetEnumDescription(_targetPresenter.Target)));

            // The e-mail rows come from TargetPresenter fields that its Validate method fills, so
            // they show the values copied at the last call to Validate.
            if (_targetPresenter.Target == Target.Email)
            {
                _summaryList.Add(new SummaryProperty("Subject:", _targetPresenter.Subject));
                _summaryList.Add(new SummaryProperty("Sender name:", _targetPresenter.SenderName));
                _summaryList.Add(new SummaryProperty("Sender e-mail:", _targetPresenter.SenderEmail));
                _summaryList.Add(new SummaryProperty("Recipient name field:", _targetPresenter.RecipientNameField));
                _summaryList.Add(new SummaryProperty("Recipient e-mail field:", _targetPresenter.RecipientEmailField));
            }

            _view.UpdateSummary(_summaryList);
        }

        public int MailMergeID
        {
            get { return _mailMergeID; }
        }

        public Guid BatchId
        {
            get { return _batchId; }
        }

        public void RunStoredQueryNoWait(RunWorkerCompletedEventHandler OnRunStoredQueryCompleted)
        {
            // While a job is still running the call returns without starting work, and the
            // supplied completion handler is not invoked for this call.
            if (_backgndWorker != null && _backgndWorker.IsBusy == true)
                return;

            // A new worker for each run keeps handlers attached for an earlier run from firing
            // again.
            _backgndWorker = new BackgroundWorker();
            _backgndWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(DoRunStoredQuery);
            _backgndWorker.RunWorkerCompleted += (s, e) => OnRunStoredQueryCompleted(s, e);

            _backgndWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Same pattern as RunStoredQueryNoWait, but the worker uploads a fixed list of item ids
        /// instead of running a query.
        /// </summary>
        public void UploadResultsNoWait(RunWorkerCompletedEventHandler OnRunStoredQueryCompleted)
        {
            if (_backgndWorker != null && _backgndWorker.IsBusy == true)
                return;

            _backgndWorker = new BackgroundWorker();
            _backgndWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(DoUploadResults);
            _backgndWorker.RunWorkerCompleted += (s, e) => OnRunStoredQueryCompleted(s, e);

            _backgndWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Starts the merge on the server over the result set that RunStoredQueryNoWait or
        /// UploadResultsNoWait left in FindResultsID. Returns the merge id, -1 on failure.
        /// </summary>
        public int StartMerge()
        {
            // The e-mail branch passes the recipient field ids, read live from the target view;
            // the file branch passes the whole template object. Both calls write the batch id
            // directly into _batchId.
            MergeTemplateInfo template = _wizardPresenter.TemplatesPresenter.SelectedTemplateInfo;
            if (_targetPresenter.Target == Target.Email)
                _mailMergeID = _mesaApiUi.RunBatchMailMergeEmail(template.Name, _sourcePresenter.FindResultsID, template.TemplateID, _targetPresenter.Subject,
                    _targetPresenter.SenderName, _targetPresenter.SenderEmail, _targetPresenter.FieldIdMail, _targetPresenter.FieldIdName, out _batchId);
            else
                _mailMergeID = _mesaApiUi.RunBatchMailMergeFile(template.Name, _sourcePresenter.FindResultsID, template, out _batchId);
            return _mailMergeID;
        }

        private void DoRunStoredQuery(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Cleared first so that when no stored query is selected, or its QueryID is -1,
            // StartMerge receives Guid.Empty rather than an id left from an earlier run. In those
            // cases e.Result stays null.
            _sourcePresenter.FindResultsID = Guid.Empty;

            StoredQueryInfo storedQueryInfo = _sourcePresenter.StoreQueryInfo;
            if (storedQueryInfo == null)
                return;

            if (storedQueryInfo.QueryID == -1)
                return;

            // The query runs against the object type chosen on the source page.
            Mesa.QueryObject queryObject = new Mesa.QueryObject(_mesaApiUi, _sourcePresenter.ObjectType);
            queryObject.StoredQueryID = storedQueryInfo.QueryID;

            // Run blocks this worker thread until the server returns the result-set id; TotalPages
            // is then handed to the completion handler as e.Result.
            _sourcePresenter.FindResultsID = queryObject.Run();

            //Store count information for the 'progress' view
            e.Result = queryObject.TotalPages;
        }

        private void DoUploadResults(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            List<Guid> list = null;

            // Reached only through UploadResultsNoWait, which ProgressPresenter.Start calls when
            // IsSourceFixed is true, that is for exactly these two sources, so one of the branches
            // assigns the list.
            if (_sourcePresenter.Source == Source.UploadedResults)
                list = _sourcePresenter.SelectedItems;
            else if (_sourcePresenter.Source == Source.ObjectID)
            {
                // A single object becomes a one-item list, so both sources use the same upload
                // call.
                list = new List<Guid>(1);
                list.Add(_sourcePresenter.ObjectID);
            }

            _sourcePresenter.FindResultsID = _mesaApiUi.ReportingUploadResults(list);

            // The number of uploaded ids is the result here, e.g. 1 for the ObjectID source.
            e.Result = list.Count;
        }

        private string GetEnumDescription(Enum value)
        {
            // Looks up the enum member's field by name and returns the text of its first
            // DescriptionAttribute, or the member name when it has none.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());

            System.ComponentModel.DescriptionAttribute[] attributes =
                (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Description;

            return value.ToString();
        }
    }

    /// <summary>
    /// Read-only label/value pair shown as one row of the commit summary.
    /// </summary>
    public class SummaryProperty
    {
        private string _name = string.Empty;
        private string _value = string.Empty;

        public SummaryProperty(string name, string value)
        {
            _name = name;
            _value = value;
        }

        public string Name
        {
            get { return _name; }
        }

        public string Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Named list type handed to ICommitView.UpdateSummary.
    /// </summary>
    public class SummaryList : List<SummaryProperty>
    {
        public SummaryList()
            : base()
        {
        }
    }
}
