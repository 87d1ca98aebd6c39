/*
 * Drives the mail-merge wizard through a fixed page sequence (Source, Templates, Target, Commit,
 * Progress) by handing each page to its own presenter. The constructor gives every page presenter
 * the same view. Start must run first: it initializes all five presenters, chooses the first page
 * and sets the navigation buttons. MoveNext and MoveBack ask the view to switch pages and record
 * the new page only when the view accepts. After most navigation or input events, UpdateButtons
 * recomputes the buttons from the current page's validation. While a merge runs, MergeRunning and
 * MergeFinished control the buttons instead.
 */
using System;
using MesaApi;
using Mesa;

namespace CBMailMerge
{
    public class WizardPresenter
    {
        #region Member Variables

        /// <summary>
        /// These page names are passed to the view's MoveWizard and compared in every switch; the
        /// page order exists only in the MoveNext and MoveBack switches.
        /// </summary>
        private const string PAGE_SOURCE = "Source";
        private const string PAGE_TEMPLATE = "Templates";
        private const string PAGE_TARGET = "Target";
        private const string PAGE_COMMIT = "Commit";
        private const string PAGE_PROGRESS = "Progress";

        /// <summary>
        /// Null until Start runs; while it is null, MoveNext and MoveBack fall through to their
        /// default case and do nothing.
        /// </summary>
        private string _currentPage;

        private IMailMergeWizardView _view;
        private Mesa.MesaApiUi _mesaApiUi;

        private SourcePresenter _sourcePresenter;
        private TemplatesPresenter _templatesPresenter;
        private TargetPresenter _targetPresenter;
        private CommitPresenter _commitPresenter;
        private ProgressPresenter _progressPresenter;

        #endregion

        #region Properties

        public WizardPresenter(IMailMergeWizardView view)
        {
            _view = view;
            // One view object serves every page; where the view does not implement a page
            // interface, "as" hands that presenter null.
            _sourcePresenter = new SourcePresenter(_view as ISourceView);
            _templatesPresenter = new TemplatesPresenter(_view as ITemplatesView);
            _targetPresenter = new TargetPresenter(_view as ITargetView);
            _commitPresenter = new CommitPresenter(_view as ICommitView);
            _progressPresenter = new ProgressPresenter(_view as IProgressView);
        }

        #endregion

        #region Public Methods

        public void MoveBack()
        {
            string previousPage;
            // Progress goes back to Target, skipping Commit. The Source page and an unset page
            // return at the default case without refreshing the buttons.
            switch (_currentPage)
            {
                case PAGE_TEMPLATE:
                    previousPage = PAGE_SOURCE;
                    break;

                case PAGE_TARGET:
                    previousPage = PAGE_TEMPLATE;
                    break;

                case PAGE_COMMIT:
                    previousPage = PAGE_TARGET;
                    break;
                case PAGE_PROGRESS:
                    previousPage = PAGE_TARGET;
                    break;

                default:
                    return;
            }
            // The current page changes only if the view accepted the move, but the buttons are
            // refreshed in both cases.
            if (_view.MoveWizard(previousPage))
            {
                _currentPage = previousPage;
            }

            UpdateButtons();
        }

        /// <summary>
        /// Initializes the page presenters and opens the first page: the templates page when the
        /// source is fixed (the object types are then not listed), otherwise the source page.
        /// </summary>
        public void Start(Mesa.MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
            // The third argument is true only when the source is not fixed; the templates
            // presenter is initialized after it because it reads the source presenter.
            _sourcePresenter.Initialize(_mesaApiUi, false, !_sourcePresenter.IsSourceFixed());
            _templatesPresenter.Initialize(_mesaApiUi, _sourcePresenter);
            _targetPresenter.Initialize(_mesaApiUi, this);
            _commitPresenter.Initialize(_mesaApiUi, this);
            _progressPresenter.Initialize(_mesaApiUi, this);

            // A fixed source starts on Templates, so UpdateButtons keeps Back disabled there
            // because the Source page was never shown.
            _currentPage = _sourcePresenter.IsSourceFixed() ? PAGE_TEMPLATE : PAGE_SOURCE;
            _view.MoveWizard(_currentPage);
            UpdateButtons();
        }

        /// <summary>
        /// Leaves the current page only when its presenter validates it. The commit page's Run
        /// moves to the progress page and starts the merge.
        /// </summary>
        public void MoveNext()
        {
            string nextPage;
            switch (_currentPage)
            {
                case PAGE_SOURCE:
                    if (!_sourcePresenter.Validate())
                        return;
                    nextPage = PAGE_TEMPLATE;
                    break;

                case PAGE_TEMPLATE:
                    if (!_templatesPresenter.Validate())
                        return;
                    nextPage = PAGE_TARGET;
                    break;

                case PAGE_TARGET:
                    // Leaving runs before Validate, so it runs even when validation then keeps the
                    // wizard on the target page.
                    _targetPresenter.Leaving();
                    if (!_targetPresenter.Validate())
                        return;
                    nextPage = PAGE_COMMIT;
                    break;

                // The commit page has no validation; its Next button, labelled Run, always tries
                // to move on.
                case PAGE_COMMIT:
                    nextPage = PAGE_PROGRESS;
                    break;

                default:
                    return;
            }
            if (_view.MoveWizard(nextPage))
            {
                _currentPage = nextPage;
                // Loaded is called only after a forward move the view accepted, never on MoveBack.
                if (nextPage == PAGE_TARGET)
                    _targetPresenter.Loaded();
                else if (nextPage == PAGE_COMMIT)
                    _commitPresenter.Loaded();
            }

            UpdateButtons();
            // The merge starts only if the move to Progress succeeded, and only after the buttons
            // were refreshed for that page.
            if (_currentPage == PAGE_PROGRESS)
                _progressPresenter.Start();
        }

        public void OnSourceChanged()
        {
            UpdateButtons();
        }

        public void TargetChanged(Target target)
        {
            _targetPresenter.TargetChanged(target);
            UpdateButtons();
        }

        public void OpenTemplate()
        {
            _templatesPresenter.OpenTemplate();
        }

        public void OnTemplateChanged()
        {
            UpdateButtons();
        }

        public void SenderEmailTextChanged()
        {
            UpdateButtons();
        }
        public void MailFieldSelected(FindObject.Field field)
        {
            // Goes through the TargetPresenter property, which returns the same _targetPresenter
            // field.
            TargetPresenter.MailFieldSelected(field);
            UpdateButtons();
        }

        /// <summary>
        /// Closes the wizard.
        /// </summary>
        public void Cancel()
        {
            _view.CloseWizard();
        }
        
        public SourcePresenter SourcePresenter
        {
            get { return _sourcePresenter; }
        }

        public TargetPresenter TargetPresenter
        {
            get { return _targetPresenter; }
        }

        public CommitPresenter CommitPresenter
        {
            get { return _commitPresenter; }
        }
        public ProgressPresenter ProgressPresenter
        {
            get { return _progressPresenter; }
        }

        public TemplatesPresenter TemplatesPresenter
        {
            get { return _templatesPresenter; }
        }
        #endregion 

        #region Private methods

        private void EnableButtons(bool backOnOff, bool nextOnOff, bool cancelOnOff)
        {
            _view.EnableNavButton("Back", backOnOff);
            _view.EnableNavButton("Next", nextOnOff);
            _view.EnableNavButton("Cancel", cancelOnOff);
        }

        private void ShowButtons(bool backOnOff, bool nextOnOff, bool cancelOnOff)
        {
            _view.ShowNavButton("Back", backOnOff);
            _view.ShowNavButton("Next", nextOnOff);
            _view.ShowNavButton("Cancel", cancelOnOff);
        }

        public void MergeRunning()
        {
            MergeUpdated(true, false);
        }
        public void MergeFinished(bool successful)
        {
            MergeUpdated(false, successful);
        }
        /// <summary>
        /// Example: while running, Back, Next and Cancel are disabled and CancelMerge is enabled.
        /// After a failed run, Back and Cancel are enabled. After a successful run, only Cancel is
        /// enabled. SendToBackgnd is enabled only while the merge runs on an Email target.
        /// </summary>
        private void MergeUpdated(bool running, bool successful)
        {
            bool mergeFinishedUnsuccessfully = (!running && !successful);
            EnableButtons(mergeFinishedUnsuccessfully, false, !running);

            _view.EnableNavButton("CancelMerge", running);

            bool isEmail = _targetPresenter.Target == Target.Email;
            _view.EnableNavButton("SendToBackgnd", running && isEmail);
        }
        public void CloseWizard()
        {
            _view.CloseWizard();
        }

        /// <summary>
        /// The Next text is reset on every call so that leaving the commit page restores "Next".
        /// The commit and progress pages do not call EnableButtons, so they keep the previous
        /// enable state or the one that MergeUpdated set.
        /// </summary>
        private void UpdateButtons()
        {
            string nextText = "Next";
            switch (_currentPage)
            {
                case PAGE_SOURCE:
                    EnableButtons(false, _sourcePresenter.Validate(), true);
                    break;

                case PAGE_TEMPLATE:
                    // Back is enabled here only when the source page is reachable, that is, when
                    // the source is not fixed.
                    EnableButtons(!_sourcePresenter.IsSourceFixed(), _templatesPresenter.Validate(), true);
                    break;

                case PAGE_TARGET:
                    EnableButtons(true, this.TargetPresenter.Validate(), true);
                    // The target page is the only page that makes all three navigation buttons
                    // visible again.
                    ShowButtons(true, true, true);
                    break;

                case PAGE_COMMIT:
                    nextText = "Run";
                    break;

                case PAGE_PROGRESS:
                    break;
            }
            _view.SetNavButtonText("Next", nextText);
        }
        #endregion

    }
}
