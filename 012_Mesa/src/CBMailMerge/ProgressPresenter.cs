/*
 * Runs the mail merge and reports its progress. Start has CommitPresenter build the result set on
 * a worker; when that completes, it starts the server merge and a 500 ms timer. Each tick calls
 * GetMailMergeStatus, which asks for result rows after _lastRowNbr, appends them to _resultsList,
 * and updates the total and processed counts that OnTimerElapsed passes to the view. The merge
 * ends when the counts match or the server reports an error. A successful HTML document merge is
 * then downloaded in chunks on a second worker and opened, and only then is the wizard told the
 * merge has finished.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Timers;
using Mesa;
using MesaUtilities;
using Domain;
using System.IO;


namespace CBMailMerge
{
	public class ProgressPresenter
	{
		private IProgressView _view;
		private MesaApiUi _mesaApiUi;
		private WizardPresenter _wizardPresenter;
		private CommitPresenter _commitPresenter;
		/// <summary>
		/// Set in Start and cleared in MergeFinished, so the host can tell whether a merge is in
		/// progress.
		/// </summary>
		public  bool MergeRunning {get{return _mergeRunning;} }
		private bool _mergeRunning = false;
		private BackgroundWorker _backgndWorker = new BackgroundWorker();
		private System.Timers.Timer timer = new System.Timers.Timer();
		/// <summary>
		/// Stays -1 until a status response reports a total; GetMailMergeStatus keeps reading the
		/// total only while it is still -1.
		/// </summary>
		int _totalRecords = -1;
		int _processedRecords = 0;
		ResultsList _resultsList = new ResultsList();
		/// <summary>
		/// Row number of the last result row received; it is sent with each status request.
		/// </summary>
		int _lastRowNbr = 0;
        /// <summary>
        /// The lock and the busy flag below keep timer ticks from running GetMailMergeStatus
        /// concurrently: a tick that finds the flag set skips its poll.
        /// </summary>
        private static object _syncRoot = new Object();
        bool _cancelled = false;
        private bool _getMailMergeStatusBusy;

		public ProgressPresenter(IProgressView view)
		{
			_view = view;
		}

        public void Initialize(MesaApiUi mesaApiUi, WizardPresenter wizardPresenter)
        {
            _mesaApiUi = mesaApiUi;
            _wizardPresenter = wizardPresenter;
            _commitPresenter = wizardPresenter.CommitPresenter;
        }

		private object GetStatusInfo(DataSet dataSet, string columnName)
		{
			object value = null;

			// Returns a value only when the first table holds exactly one row that contains the
			// column; otherwise it returns null, which the callers' Parse helpers turn into their
			// fallback.
			if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1 && dataSet.Tables[0].Columns.Contains(columnName)) 
			{
                value = dataSet.Tables[0].Rows[0][columnName];
			}
			return value;
		}

		private void AppendToResultsList(DataSet dataSet)
		{
			int startCount = _resultsList.Count;

			ResultInfo resultInfo = null;

			// The second table carries result rows; each becomes a ResultInfo appended to the
			// cumulative list.
			if (dataSet.Tables.Count > 1 && dataSet.Tables[1].Rows.Count > 0)
			{
				foreach (DataRow dr in dataSet.Tables[1].Rows)
				{
					resultInfo = new ResultInfo(dr);
					_resultsList.Add(resultInfo);
				}

				// Remembering the last row's RowNbr makes the next poll ask only for newer rows.
				if(resultInfo != null)
					_lastRowNbr = resultInfo.RowNbr;

				if (startCount != _resultsList.Count)
				{
					// The busy indicator is hidden when the first result rows arrive.
					if (startCount == 0)
						_view.ShowBusyIndicator(false, string.Empty);

					_view.UpdateResults(_resultsList);
				}
			}
		}

		/// <summary>
		/// Returns true when the view should be refreshed, and false when the poll was skipped,
		/// nothing advanced, or an error ended the merge.
		/// </summary>
		private bool GetMailMergeStatus()
		{
            lock (_syncRoot)
            {
                if (_getMailMergeStatusBusy == true)
                    return false;

                _getMailMergeStatusBusy = true;
            }

            DataSet dataSet = null;

            try
			{
                bool done = false;
                dataSet = _mesaApiUi.GetMailMergeStatus(_commitPresenter.MailMergeID, _lastRowNbr);
                // The first response that carries a positive total forces a refresh so the view
                // shows the total.
                if (_totalRecords == -1)
				{
                    _totalRecords = MesaUtilsBase.ParseInteger(GetStatusInfo(dataSet, "totalrecords"), -1);
					_view.UpdateTotalRecords(_totalRecords);

					if (_totalRecords > 0)
					{
                        _processedRecords = 0;
                        done = true;
					}
				}

				AppendToResultsList(dataSet);

				int prevRecordCount = _processedRecords;

                // A missing processedrecords value parses to -1 and leaves the previous count in
                // place.
                int count = MesaUtilsBase.ParseInteger(GetStatusInfo(dataSet, "processedrecords"), -1);
				if(count >= 0)
					_processedRecords = count;

                string errorText = MesaUtilsBase.ParseString(GetStatusInfo(dataSet, "errortext"));
				
				// An error reported by the server ends the merge through SetErrorText, which stops
				// the timer.
				if(!string.IsNullOrEmpty(errorText))
				{
					SetErrorText(errorText);
					return false;
				}

                // Otherwise a refresh is requested only when the count rose, e.g. from 3 to 5 of
                // 10; a repeated 5 returns false.
                if (!done)
                    done = prevRecordCount < _processedRecords;
                
               return done;
            }
			catch(Exception e)
			{
				// After an exception the method falls through to return true, so the view redraws
				// with the counts it already holds.
				CustomExceptionHandler.HandleException(e);
			}
			finally
			{
               // Cleared on every path through the try, so the next tick can poll again.
               _getMailMergeStatusBusy = false;
            }

            return true;
		}

		/// <summary>
		/// Gathers the items into a result set on a background thread, then has the server start
		/// the merge and polls its status.
		/// </summary>
		public void Start()
		{
			_mergeRunning = true;
			_wizardPresenter.MergeRunning();
			_view.ShowBusyIndicator(true, "Starting the merge");
			// Runs when the result-set worker finishes. A worker exception or a negative merge id
			// ends the merge with an error; otherwise status polling begins.
			RunWorkerCompletedEventHandler started = delegate(object sender, RunWorkerCompletedEventArgs e)
			{
				if (e.Error != null)
					SetErrorText(e.Error.Message);
				else if (_commitPresenter.StartMerge() < 0)
					SetErrorText("The merge could not be started");
				else
					SetupTimer();
			};
			// Fixed sources upload their item ids; otherwise the selected stored query is run on
			// the server.
			if (_wizardPresenter.SourcePresenter.IsSourceFixed())
				_commitPresenter.UploadResultsNoWait(started);
			else
				_commitPresenter.RunStoredQueryNoWait(started);
		}

		private void SetupTimer()
		{
			// Polls every 500 ms. Elapsed is raised on thread-pool threads because no
			// SynchronizingObject is set, which is why GetMailMergeStatus guards against
			// overlapping ticks.
			timer.Interval = 500.0;
			timer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
			timer.Start();
		}

		public void SetErrorText(string error)
		{
			// An empty message is ignored and does not end the merge.
			if(!string.IsNullOrEmpty(error))
			{
				string progressMessage = GetProcessedMessage();

				if (!string.IsNullOrEmpty(progressMessage))
				{
					// Joins the error with the progress text, e.g. "Timeout" with 3 of 10 items
					// done becomes "Timeout. Processed 3 of 10 items."
					if(!error.EndsWith("."))
						error += ".";

					error += " " + progressMessage;
				}

				_view.SetErrorText(error);
 				MergeFinished(false);
			}
		}

		private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (GetMailMergeStatus())
            {
				if (_processedRecords > 0)
					_view.ShowBusyIndicator(false, string.Empty);

                string progressMessage = GetProcessedMessage();

				_view.UpdateProcessedRecords(progressMessage, _processedRecords);

				// The merge completes when the processed count reaches the total reported by the
				// server.
				if (_processedRecords == _totalRecords)
                    MergeFinished(true);
			}
		}

		private string GetProcessedMessage()
		{
			// N0 adds group separators, e.g. "Processed 1,250 of 3,000 items."; with no known
			// total the message is empty.
			if(_totalRecords > 0)
			{
				string itemText = "items";
				if (_totalRecords == 1)
					itemText = "item";

				return string.Format("Processed {0:N0} of {1:N0} {2}.", _processedRecords, _totalRecords, itemText);
			}
			else
				return string.Empty;
		}

		private void MergeFinished(bool success)
		{
            timer.Stop();
            _mergeRunning = false;
            bool downloadingFile = false;

            // For a successful HTML document merge the wizard is told of completion only after the
            // download, in OnDownloadFileCompleted.
            if (success)
			{
				if(_wizardPresenter.TargetPresenter.Target == Target.HTMLDoc)
				{
					DownloadFileNoWait();
					downloadingFile = true;
				}
			}

			if(!downloadingFile)
				_wizardPresenter.MergeFinished(success);
		}

		private void DownloadFileNoWait()
		{
			if (_backgndWorker != null && _backgndWorker.IsBusy == true)
				return;

			// The progress display is reused as a percentage scale from 0 to 100 for the download.
			_view.UpdateTotalRecords(100);
			_view.UpdateProcessedRecords("Downloading merged document", 0);

			_backgndWorker = new BackgroundWorker();
			_backgndWorker.WorkerReportsProgress = true;
			_backgndWorker.DoWork += new DoWorkEventHandler(DoDownloadFile);
			_backgndWorker.ProgressChanged += new ProgressChangedEventHandler(OnDownloadProgressChanged);
			_backgndWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnDownloadFileCompleted);

            // The merge id is passed as the worker argument and parsed back in DoDownloadFile.
            _backgndWorker.RunWorkerAsync(_commitPresenter.MailMergeID);
        }

		private void DoDownloadFile(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
            int mergeID = MesaUtilsBase.ParseInteger(e.Argument, -1);

            long destOffset = 0;
            // The file arrives in chunks: each request names the byte offset to continue from, and
            // each chunk is written at that offset in a new temporary file.
            MesaFile mesaFile = _mesaApiUi.MailMergeDownloadFile(mergeID, destOffset);

            // Exceptions thrown on this worker reach OnDownloadFileCompleted as e.Error.
            if (mesaFile == null || mesaFile.BytesRead <= 0)
                throw new Exception("Unable to find the merged file on the server");

            string fileName = Path.GetTempFileName();

            using (FileStream fileStream = File.Open(fileName, FileMode.Create))
            {
                if (fileStream == null)
                    throw new Exception("Could not save merged file to temporary directory");

                fileStream.Position = destOffset;
                fileStream.Write(mesaFile.FileContents_Bytes, 0, (int)mesaFile.BytesRead);

                destOffset += mesaFile.BytesRead;
                mesaFile.BytesRemaining = mesaFile.FileSize - mesaFile.BytesRead;

                // Reports the share of FileSize written so far, which OnDownloadProgressChanged
                // passes to the view.
                _backgndWorker.ReportProgress(MesaUtilsBase.GetPercent(destOffset, mesaFile.FileSize));

                // Further chunks are requested until BytesRemaining reaches zero or the server
                // returns an empty chunk.
                while (mesaFile.BytesRemaining > 0)
                {
                    mesaFile = _mesaApiUi.MailMergeDownloadFile(mergeID, destOffset);

                    if (mesaFile.BytesRead <= 0)
                        break;

                    fileStream.Position = destOffset;
                    fileStream.Write(mesaFile.FileContents_Bytes, 0, (int)mesaFile.BytesRead);

                    destOffset += mesaFile.BytesRead;
                    mesaFile.BytesRemaining = mesaFile.FileSize - mesaFile.BytesRead;

                    _backgndWorker.ReportProgress(MesaUtilsBase.GetPercent(destOffset, mesaFile.FileSize));
                }
            }

            // The temporary file's path is handed to the completion handler.
            e.Result = fileName;
        }

        private void OnDownloadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _view.UpdateProcessedRecords(string.Empty, e.ProgressPercentage);
        }

		private void OnDownloadFileCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// Download failures go to the exception handler and are shown as the error text.
			if (e.Error != null)
			{
				CustomExceptionHandler.HandleException(e.Error);
				SetErrorText(e.Error.Message);
				_wizardPresenter.MergeFinished(false);
			}
			else
			{
                string fileName = MesaUtilsBase.ParseString(e.Result);
				// A result path whose file does not exist is reported as a download error instead
				// of being opened.
				if(!File.Exists(fileName))
					SetErrorText("There was an error downloading the merged document");
				else
                    _view.OpenFileAndCloseWizard(fileName);
			}
		}
	}
}
