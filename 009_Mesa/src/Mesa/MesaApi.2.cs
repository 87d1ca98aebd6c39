namespace Mesa
{
using System;
using System.Data;

using MesaSystem;
using MesaUtilities;
using Torlaro;


    public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
        /// <summary>
        /// Returns the template id from the server, or -1 if the request fails or the id cannot be
        /// parsed.
        /// </summary>
        public int MailMergeSaveTemplate(MergeTemplateInfo templateInfo)
        {
            int ID = -1;

            try
            {
                // Dates are converted to UTC before sending, so the server gets one time basis
                // regardless of the client's zone. This changes templateInfo in place, and the
                // caller's object keeps the UTC values afterwards.
                templateInfo.ConvertDates(DateTimeKind.Utc);
                
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Setting, RequestResponseParameters.RequestMethodId.MailMerge_SaveTemplate, 1);

                request.SetRequestParam(RequestResponseParameters.RequestParams_MailMerge_SaveTemplate.mpSaveTemplateData, templateInfo);

                CBResponse response = null;
                if (Request(request, 1, out response))
                {
                    ID = MesaUtilsBase.ParseInteger(response.GetRequestParam((int)RequestResponseParameters.ResponseParams_MailMerge_SaveTemplate.mpTemplateID), -1);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return ID;
        }

        /// <summary>
        /// Starts an e-mail merge batch job. Returns the merge id, or -1 on failure. batchId stays
        /// Guid.Empty unless the server returns one.
        /// </summary>
        public int RunBatchMailMergeEmail(string batchDesc, Guid resultSetId, int templateId, string subject, string senderName, string senderAddress,
                                          string recipientAddressField, string recipientNameField, out Guid batchId)
        {
            int returnValue = -1;

            batchId = Guid.Empty;

            try
            {
                // The request is sized at 10 to fit the shared RunBatchMailMerge layout. This call
                // fills all ten e-mail slots.
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_BatchJobMailMerge, 10);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpBatchType, BatchJobType.BJT_MailMerge);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpBatchDescription, batchDesc);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpMergeDestination, MergeDestination.MD_email);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpResultSetId, resultSetId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpTemplateId, templateId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpRecipientAddrField, recipientAddressField);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpRecipientNameField, recipientNameField);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpSenderEmailAddress, senderAddress);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpSenderName, senderName);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpSubject, subject);

                CBResponse response = null;
                if (Request(request, 2, out response))
                {
                    // The merge id identifies the job for GetMailMergeStatus and
                    // MailMergeDownloadFile. batchId identifies the batch job itself.
                    returnValue = response.GetRequestParamInt(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.mpMergeId, -1);
                    batchId = response.GetRequestParamGuid(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.mpBatchId);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Same batch call as the e-mail variant, but with MD_file as the destination and the full
        /// template object instead of a template id. The e-mail-only slots are left unset in the
        /// 10-slot request.
        /// </summary>
        public int RunBatchMailMergeFile(string batchDesc, Guid resultSetId, MergeTemplateInfo template, out Guid batchId)
        {
            int returnValue = -1;

            batchId = Guid.Empty;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_BatchJobMailMerge, 10);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpBatchType, BatchJobType.BJT_MailMerge);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpBatchDescription, batchDesc);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpMergeDestination, MergeDestination.MD_file);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpResultSetId, resultSetId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Run_RunBatchMailMerge.mpTemplateInfoTemplate, template);

                CBResponse response = null;
                if (Request(request, 2, out response))
                {
                    returnValue = response.GetRequestParamInt(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.mpMergeId, -1);
                    batchId = response.GetRequestParamGuid(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.mpBatchId);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// lastStatusRowId of -1 asks for status rows from the start, not only rows after a given
        /// id.
        /// </summary>
        public DataSet GetMailMergeStatus(int mailMergeId)
        {
            return GetMailMergeStatus(mailMergeId, -1);
        }


        /// <summary>
        /// Pass the last status row id already seen to get only later rows on a poll, or -1 for all
        /// rows. Returns null on failure.
        /// </summary>
        public DataSet GetMailMergeStatus(int mailMergeId, int lastStatusRowId)
        {
            DataSet returnValue = null;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_MailMergeStatus, 2);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeStatus.mpMergeId, mailMergeId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeStatus.mpStatusId, lastStatusRowId);

                CBResponse response = null;
                if (Request(request, 1, out response))
                {
                    returnValue = response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Get_MailMergeStatus.mpStatusResult) as DataSet;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Downloads the merge result file starting at nextByteToRead. For a large file, call
        /// repeatedly with the next offset until the data ends. Returns null on failure.
        /// </summary>
        public MesaFile MailMergeDownloadFile(int mailMergeId, long nextByteToRead)
        {
            MesaFile converted = null;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_MailMergeResultsFile, 2);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeResultsFile.mpMailMergeId, mailMergeId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeResultsFile.mpNextByteToRead, nextByteToRead);

                CBResponse response = null;
                if (Request(request, 1, out response))
                {
                    converted = response.GetRequestParam(0) as MesaFile;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return converted;
        }

        /// <summary>
        /// Returns the image bytes for one template image, or null. imageName and imageSize stay
        /// empty and 0 unless the request succeeds.
        /// </summary>
        public byte[] MailMergeGetImageInfo(int templateId, int imageId, out string imageName, out long imageSize)
        {
            byte[] returnValue = null;
            imageName = string.Empty;
            imageSize = 0L;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_MailMergeImageInfo, (int)RequestResponseParameters.RequestParams_Get_MailMergeImageInfo.RequestParamsMax);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeImageInfo.mpTemplateId, templateId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeImageInfo.mpImageId, imageId);

                CBResponse response = null;
                if (Request(request, (int)RequestResponseParameters.ResponseParams_Get_MailMergeImageInfo.ResponseParamsMax, out response))
                {
                    imageName = response.GetRequestParamString(RequestResponseParameters.ResponseParams_Get_MailMergeImageInfo.mpImageFilename);
                    // The (long) unboxing cast needs the server to send a boxed long. An int value
                    // would throw here, and the error would go to the handler.
                    imageSize = (long)response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Get_MailMergeImageInfo.mpFileSize);
                    returnValue = response.GetRequestParam((int)RequestResponseParameters.ResponseParams_Get_MailMergeImageInfo.mpImageFile) as byte[];
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

    }
}
