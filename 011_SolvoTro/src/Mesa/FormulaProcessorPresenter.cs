/*
 * Drives a formula-processing view and polls for progress on a timer. The constructor fills the
 * object list when the view has a selector, and ObjectSelected loads the formulas for a chosen
 * object type. ProcessFormula asks the model to start processing and passes the returned
 * conversation handle to BeginCheckingProgress, which starts a repeating 250 ms timer. Each tick
 * runs CheckStatus, which reads the latest status messages for that handle and shows the last main
 * and sub-process message. It then either restarts the timer or, once the model reports
 * completion, calls ProcessingComplete to reset state and re-enable the view.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Mesa
{
    public class FormulaProcessorPresenter : IFormulaProcessorPresenter
    {
        #region Constants

        private const int TIMERINTERVAL = (250); // 1/4 second

        #endregion

        #region Public Properties

        public IFormulaProcessorView View { get; set; }
        public IFormulaProcessorModel Model { get; set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// Created on first use by InitializeTimer and reused afterwards. With no
        /// SynchronizingObject set, Elapsed is raised on a thread-pool thread, so CheckStatus and
        /// its View calls run there.
        /// </summary>
        private System.Timers.Timer _timer = null;
        /// <summary>
        /// Set while a status query runs, so a tick arriving meanwhile skips the query.
        /// </summary>
        private bool _checkingStatus = false;
        /// <summary>
        /// Handle being polled; Guid.Empty means no run is tracked, and CheckStatus then queries
        /// nothing.
        /// </summary>
        private Guid _conversationHandle = Guid.Empty;

        #endregion

        #region Constructors

        public FormulaProcessorPresenter(IFormulaProcessorView view, IFormulaProcessorModel model)
        {
            View = view;
            Model = model;

            if (View.HasFormulaSelector)
            {
                // retrieve & set the current object types with formulas set
                List<SchemaObject> objectsList = Model.GetObjectsWithFormulas();
                View.SetObjectList(objectsList);
            }

            // The progress display starts hidden until BeginCheckingProgress shows it.
            View.ShowProgress(false, false);
        }

        #endregion

        #region Public Methods

        public void ObjectSelected(int objectType)
        {
            List<FormulaModel> fieldList = Model.ReadFormulas(objectType);
            View.SetFieldList(fieldList);
        }

        public void ProcessFormula(int objectType, int fieldType)
        {
            try
            {
                View.EnableControls(false);
                View.ClearError();

                // tell the model to start processing feedback, conversationHandle will be used to check status on the process message bus
                Guid conversationHandle = Model.ProcessFormula(objectType, fieldType, true);

                // start checking process messages
                BeginCheckingProgress(conversationHandle);
            }
            catch (Exception ex)
            {
                // A failure to start ends the run as unsuccessful, re-enabling the view, before
                // the error is shown.
                CustomExceptionHandler.HandleException(ex);
                ProcessingComplete(false);
                View.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Also called directly by views that already hold a handle, as FormulaProgress does when
        /// it loads.
        /// </summary>
        public void BeginCheckingProgress(Guid handleId)
        {
            View.EnableControls(false);
            View.ClearError();
            View.ShowProgress(true, false);
            View.UpdateProgress("Processing Formula", 0);

            _conversationHandle = handleId;

            // initialize timer, if need be
            InitializeTimer();

            // start timer
            _timer.Start();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the timer if it doesn't already exist
        /// </summary>
        private void InitializeTimer()
        {
            // The Elapsed handler is attached only here, once, so later runs do not add duplicate
            // handlers.
            if (_timer == null)
            {
                _timer = new System.Timers.Timer();
                _timer.Interval = TIMERINTERVAL;
                _timer.AutoReset = true;
                _timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            }
        }

        /// <summary>
        /// Handles the timer's Elapsed event
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            CheckStatus();
        }

        private void CheckStatus()
        {
            // Stopping first means the next tick counts from the end of this one instead of
            // overlapping a slow query.
            _timer.Stop();
            bool complete = false;

            List<StatusMessage> messageList = null;

            try
            {
                // Skipped while a query runs or after ProcessingComplete has cleared the handle;
                // complete then stays false and the finally block restarts the timer.
                if (!_checkingStatus && _conversationHandle != Guid.Empty)
                {
                    _checkingStatus = true;

                    // check status message queue
                    messageList = Model.GetLatestMessages(_conversationHandle, out complete);

                    if (messageList != null)
                    {
                        bool gotMessage = false;
                        bool gotSubmessage = false;
                        int percent;

                        // loop backwards through messages
                        for (int i = messageList.Count - 1; i >= 0; i--)
                        {
                            StatusMessage message = messageList[i];
                            
                            // A non-empty SubProcessId marks a sub-process message, shown on the
                            // secondary bar; any other message goes to the main bar. Only the last
                            // entry of each kind in the list is shown.
                            if (message.SubProcessId != Guid.Empty)
                            {
                                if (!gotSubmessage)
                                {
                                    // get only the most recent submessage
                                    gotSubmessage = true;
                                    percent = MesaUtilities.MesaUtilsBase.GetPercent(message.Processed, message.Total);
                                    View.UpdateSubProgress(message.Message, percent);
                                }
                            }
                            else
                            {
                                if (!gotMessage)
                                {
                                    // get only the most recent message
                                    gotMessage = true;
                                    percent = MesaUtilities.MesaUtilsBase.GetPercent(message.Processed, message.Total);
                                    View.UpdateProgress(message.Message, percent);
                                }
                            }

                            // Stops once both bars are updated; earlier entries are not read.
                            if (gotMessage && gotSubmessage)
                            {
                                break; // from for-loop, out of loop
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                View.ShowError(ex.Message);
            }
            finally
            {
                // Runs after errors too: unless the model reported completion, polling resumes at
                // the next interval; on completion ProcessingComplete stops the timer and it is
                // not restarted.
                if (complete)
                {
                    ProcessingComplete(true);
                }
                else                    
                {
                    _timer.Start();
                }

                // Cleared last so the next tick may query again.
                _checkingStatus = false;
            }
        }

        /// <summary>
        /// Clearing the handle makes any later tick skip the query. ProcessFormula also calls this
        /// with false when starting fails, possibly before any timer exists, hence the null check.
        /// </summary>
        private void ProcessingComplete(bool success)
        {
            _conversationHandle = Guid.Empty;
            if (_timer != null)
            {
                _timer.Stop();
            }
            _checkingStatus = false;
            View.EnableControls(true);
            View.ProcessingComplete(success);
        }

        #endregion
    }
}
