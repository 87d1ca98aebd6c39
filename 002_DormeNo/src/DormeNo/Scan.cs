/*
 * Scans chosen Outlook folders on a background thread and queues their mail items for upload.
 * StartScan shows a ScanStatusForm, resolves each folder from paired entry-ID and store-ID lists,
 * and then starts ScanFunc on a new thread. ScanFunc tags the whole run with one new Guid and
 * queues each mail item that the configuration does not exclude and that has no existing flag. At
 * the end it uploads the queue for that Guid, or clears the queue if the user stopped. Progress
 * and the final counts are written to the status form.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Mesa;
    using MesaUtilities;

namespace DormeNo
{
    	/// <summary>
    	/// This class is responsible for implementing the ability to scan folder(s)
    	/// and add emails to the queue for uploading.
    	/// </summary>
    	/// <remarks>
    	/// Tagging: {RESTForBulkUpload && {EmailsForBulkUpload}}
    	/// </remarks>
    	[System.Runtime.InteropServices.ComVisible(false)]
    	public partial class Scan
    	{
            private MesaConfiguration currentConfiguration;
            private ScanStatusForm ScanStatusForm;
            private Microsoft.Office.Interop.Outlook.MAPIFolder mapiFolder;
            /// <summary>
            /// Filled by StartScan with resolved MAPIFolder objects and read by ScanFunc.
            /// </summary>
            private ArrayList ScanFolderList;

			/// <summary>
			/// A failed cast is reported to the user, and the field is then not assigned.
			/// </summary>
			public Scan(object outlookApplication, MesaConfiguration currentConfiguration)
			{
				ScanFolderList = new ArrayList();

				try
				{
						this.outlookApplication = (ThisAddIn)outlookApplication;
						this.currentConfiguration = currentConfiguration;
				}
				catch (Exception ex)
				{
						Mesa.CustomExceptionHandler.HandleException(ex);
						MesaUtils.ShowFormatedErrMsg("A problem was encountered while scanning mail items." +
								"  Here is the error information: " + ex.Message);
				}
			}

			/// <summary>
			/// Each entryIdFolder[i] is paired with entryIdStore[i], so the store list must be at
			/// least as long as the folder list.
			/// </summary>
			public void StartScan(ArrayList entryIdFolder, ArrayList entryIdStore)
			{
				try
				{
						if (outlookApplication != null)
						{
								this.ScanStatusForm = new ScanStatusForm();
								this.ScanStatusForm.Show();

								Microsoft.Office.Interop.Outlook.NameSpace ns = 
										outlookApplication.Application.GetNamespace("MAPI");
								for (int i = 0; i < entryIdFolder.Count; i++)
								{
										ScanFolderList.Add(ns.Session.GetFolderFromID(entryIdFolder[i].ToString(),
												entryIdStore[i].ToString()));
								}

								// The thread is started and not joined, so StartScan returns while
								// the scan is still running.
								System.Threading.Thread oScan = new 
										System.Threading.Thread(new System.Threading.ThreadStart(ScanFunc));
								oScan.Start();
						}
				}
				catch (Exception ex)
				{
						Mesa.CustomExceptionHandler.HandleException(ex);
						MesaUtils.ShowFormatedErrMsg("A problem was encountered while starting the " +
								"scan of email.  Here is the error information: " + ex.Message);
				}
			}

			/// <summary>
			/// Does the work of the scan.
			/// </summary>
			/// <remarks>
			/// Tagging: {RESTForBulkUpload && {AutomaticUpload_Add_EmailsToQueue}}
			/// </remarks>
			private void ScanFunc()
			{
				string scanResponse = string.Empty;
				EMailDirection emailType = EMailDirection.Incoming;
				int scanCountInFolder = 0;
				int scanCountTotal = 0;
				int folderCount = 0;
				bool userWantsToStop = false;
				ProgressBar pbTotal = ScanStatusForm.progressBarScan;

				//  Each time Outlook dll is used to scan e-mails, we need to have a unique ID
				//  used to associate all e-mails to be uploaded during this scan.  The ID will be used during upload.
				Guid uploadGuid = Guid.NewGuid();

				try
				{
					for (int i = 0; i < ScanFolderList.Count; i++)
					{
						folderCount++;
						mapiFolder = (Microsoft.Office.Interop.Outlook.MAPIFolder)ScanFolderList[i];

						// Direction comes from the exact folder name; every folder other than
						// "Sent Items" counts as incoming.
						if (mapiFolder.Name == "Sent Items")
						{
							emailType = MesaUtilities.EMailDirection.Outgoing;
						}
						else
						{
							emailType = MesaUtilities.EMailDirection.Incoming;
						}
						// The progress bar is reset for each folder, so it shows progress within
						// the current folder.
						pbTotal.Value = 0;
						pbTotal.Minimum = 0;
						pbTotal.Maximum = mapiFolder.Items.Count;
						scanCountInFolder = 0;

						try
						{
							// Outlook's Items collection is 1-based. Its count is read on each
							// pass, and the bar maximum is raised to match it.
							for (int j = 1; j <= mapiFolder.Items.Count; j++)
							{
								try
								{
									if (ScanStatusForm.CloseNow)
									{
										userWantsToStop = true;
										break;
									}

									Microsoft.Office.Interop.Outlook.MailItem mailItem =
										mapiFolder.Items[j] as Microsoft.Office.Interop.Outlook.MailItem;

									// Items that are not mail items are skipped before they are
									// counted or shown in progress.
									if (mailItem == null) continue;

									if (pbTotal.Maximum < mapiFolder.Items.Count)
										pbTotal.Maximum = mapiFolder.Items.Count;

									pbTotal.Value++;

									scanCountTotal++;
									scanCountInFolder++;
									ScanStatusForm.SetStatus("Processing mail item " + scanCountInFolder +
										" of " + mapiFolder.Items.Count + ".",
										"Processing Folder: " + mapiFolder.Name);

									pbTotal.Refresh();

									// Skip items whose email processing is set to not upload
									if (BulkItemProcessing.AvoidUpload == currentConfiguration.GetEmailProcessing(mailItem))
										continue;

									//If the email item already has a MesaFlag, it's already been uploaded.
									if (currentConfiguration.MesaFlagExists(mailItem)) continue;

									// Each queued item carries this run's uploadGuid, which later
									// selects it for upload or removal.
									currentConfiguration.CrmHelp.QueueMessageForUpload(mailItem, emailType, uploadGuid);

									// CloseNow is checked again after queuing, so a stop request
									// made during the queue call ends the scan.
									if (ScanStatusForm.CloseNow)
									{
										userWantsToStop = true;
										break;
									}

								}
								catch (Exception ex)
								{

									// For a failing item the user chooses: Yes moves on to the
									// next item, any other answer stops the whole scan.
									scanResponse = string.Format("An error occurred while scanning email items.\r\n\r\nReason: {0}\r\n\r\nWould you like to continue?", ex.Message);
									if (System.Windows.Forms.DialogResult.Yes
											!= MesaUtils.ShowMsgBoxQuestionYesNo(scanResponse))
									{
										userWantsToStop = true;
										break;
									}

								}

							}//j++
							// Leaves the folder loop too, so no later folder is scanned after a
							// stop.
							if (userWantsToStop) break;
						}
						catch (Exception ex)
						{
							Mesa.CustomExceptionHandler.HandleException(ex, true);
							scanResponse = string.Format("An error occurred while scanning email items.\r\n\r\nReason: {0}\r\n\r\nWould you like to continue?", ex.Message);
							if (System.Windows.Forms.DialogResult.Yes
									!= MesaUtils.ShowMsgBoxQuestionYesNo(scanResponse))
							{
								userWantsToStop = true;
								break;
							}

						}

					}//for i++
					// Only a scan that ran to the end uploads; a stopped scan discards everything
					// it queued.
					if (!userWantsToStop)
						currentConfiguration.CrmHelp.UploadQueuedMessages(uploadGuid);
					else
						currentConfiguration.CrmHelp.ClearUploadQueue(uploadGuid);

					ScanStatusForm.SetCancelButtonToClose();
				}
				catch (Exception ex)
				{
					scanResponse = "An error occurred while scanning email items.";
					CustomExceptionHandler.HandleException(scanResponse, ex, true, true);
				}
				// For example, 1 item in 2 folders gives "Scanned 1 item in 2 folders."
				string scanStatus = string.Format("Scanned {0} item{1} in {2} folder{3}.",
						scanCountTotal, (scanCountTotal == 1 ? string.Empty : "s"),
						folderCount, (folderCount == 1 ? string.Empty : "s"));
				// scanResponse is set whenever any error was met, even one the user chose to
				// continue past, so the form then reports errors.
				if (scanResponse.Length > 0)
				{
					ScanStatusForm.SetStatus("Completed scan with errors.", scanStatus);
				}
				else
				{
					ScanStatusForm.SetStatus("Completed scan.", scanStatus);
				}
				ScanStatusForm.SetCancelButtonToClose();
			}//ScanFunc()
		}
}
