/*
 * Mail merge calls for MesaApi: saving templates, starting batch merges to email or to file,
 * polling status, downloading output and fetching template images. Each method builds a CBRequest,
 * sends it with Request, and reads typed results from the CBResponse. Errors go to
 * CustomExceptionHandler, leaving the sentinel defaults set at the start of each method (-1,
 * Guid.Empty, null, empty string, 0). The id returned by a batch start is the one that
 * GetMailMergeStatus and MailMergeDownloadFile take afterwards. None of these methods performs a
 * permission check on the client.
 */
namespace Mesa
{
using System;
using System.Data;

using Mesa;
using MesaUtilities;
using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;


    public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
        /// <summary>
        /// Saves a template and returns its id, or -1 if the request fails or throws.
        /// </summary>
        public int MailMergeSaveTemplate(MergeTemplateInfo templateInfo)
        {
            int ID = -1;

            try
            {
                // ConvertDates is called with DateTimeKind.Utc on the caller's templateInfo before
                // it is placed in the request, so it runs on the object the caller holds.
                templateInfo.ConvertDates(DateTimeKind.Utc);
                
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_MailMergeSaveTemplate, 1);

                request.SetRequestParam(RequestResponseParameters.RequestParams_Set_MailMergeSaveTemplate.MergeTemplateInfo, templateInfo);

                CBResponse response = null;
                if (Request(request, 1, out response))
                {
                    // ParseInteger turns the template-id slot into an int and falls back to -1.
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
        /// Starts a batch mail merge to email. It returns the mail merge id and sets batchId to the
        /// batch job id; these stay -1 and Guid.Empty on failure.
        /// </summary>
        public int RunBatchMailMergeEmail(string batchDesc, Guid resultSetId, int templateId, string subject, string senderName, string senderAddress,
                                          string recipientAddressField, string recipientNameField, out Guid batchId)
        {
            int returnValue = -1;

            batchId = Guid.Empty;

            try
            {
                // Ten slots are reserved. The first two are filled with the batch-start enum and
                // the rest with the mail-merge enum, so the slots those two enums name in this
                // request must not overlap.
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_BatchStart, 10);
                // The job type is fixed to MailMerge, and the destination set below selects Email.
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_BatchStart.BatchJobType, BatchJobType.MailMerge);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_BatchStart.BatchDescription, batchDesc);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.Destination, MergeDestination.Email);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.ResultsId, resultSetId);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.TemplateId, templateId);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.RecipientAddressField, recipientAddressField);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.RecipientNameField, recipientNameField);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.SenderAddress, senderAddress);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.SenderName, senderName);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMerge.Subject, subject);

                CBResponse response = null;
                // Two response slots are expected: the mail merge id and the batch job id.
                if (Request(request, 2, out response))
                {
                    // GetRequestParamInt falls back to -1 if the id cannot be read.
                    returnValue = response.GetRequestParamInt(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.MailMergeId, -1);
                    batchId = response.GetRequestParamGuid(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.BatchJobId);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Works like the email variant, but sets the destination to File and sends the whole
        /// MergeTemplateInfo instead of a template id and sender and recipient fields.
        /// </summary>
        public int RunBatchMailMergeFile(string batchDesc, Guid resultSetId, MergeTemplateInfo template, out Guid batchId)
        {
            int returnValue = -1;

            batchId = Guid.Empty;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_BatchStart, 10);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_BatchStart.BatchJobType, BatchJobType.MailMerge);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_BatchStart.BatchDescription, batchDesc);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMergeFile.Destination, MergeDestination.File);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMergeFile.ResultsId, resultSetId);
                request.SetRequestParam(RequestResponseParameters.RequestParms_Run_RunBatchMailMergeFile.Template, template);

                CBResponse response = null;
                if (Request(request, 2, out response))
                {
                    // The response is read with the same mail-merge enum that the email variant
                    // uses, so both variants return their ids in the same slots.
                    returnValue = response.GetRequestParamInt(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.MailMergeId, -1);
                    batchId = response.GetRequestParamGuid(RequestResponseParameters.ResponseParms_Run_RunBatchMailMerge.BatchJobId);
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// This overload sends -1 as the last status row id.
        /// </summary>
        public DataSet GetMailMergeStatus(int mailMergeId)
        {
            return GetMailMergeStatus(mailMergeId, -1);
        }


        /// <summary>
        /// Requests the merge status as a DataSet for a mail merge id, passing along the last
        /// status row id the caller supplies. It returns null on failure or if the slot does not
        /// hold a DataSet.
        /// </summary>
        public DataSet GetMailMergeStatus(int mailMergeId, int lastStatusRowId)
        {
            DataSet returnValue = null;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetMailMergeStatus, 2);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_GetMailMergeStatus.MailMergeId, mailMergeId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_GetMailMergeStatus.LastStatusRow, lastStatusRowId);

                CBResponse response = null;
                if (Request(request, 1, out response))
                {
                    returnValue = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Get_GetMailMergeStatus.MergeStatusDataSet) as DataSet;
                }
            }
            catch (Exception e)
            {
                CustomExceptionHandler.HandleException(e, true);
            }

            return returnValue;
        }

        /// <summary>
        /// Requests the merge output file starting at nextByteToRead, and returns the MesaFile the
        /// server sends, or null.
        /// </summary>
        public MesaFile MailMergeDownloadFile(int mailMergeId, long nextByteToRead)
        {
            MesaFile converted = null;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_MailMergeDownloadFile, 2);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeDownloadFile.MailMergeId, mailMergeId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeDownloadFile.NextByteToRead, nextByteToRead);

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
        /// Returns the bytes of one template image and reports its name and size through out
        /// parameters.
        /// </summary>
        public byte[] MailMergeGetImageInfo(int templateId, int imageId, out string imageName, out long imageSize)
        {
            byte[] returnValue = null;
            // Defaults are set before the try. If a later step throws, for example when the size
            // slot does not hold a boxed long, imageName may already have been set while the
            // return value is still null and imageSize is still 0.
            imageName = string.Empty;
            imageSize = 0L;

            try
            {
                CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_MailMergeImageInfo, (int)RequestResponseParameters.RequestParams_Get_MailMergeImageInfo.Count);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeImageInfo.TemplateId, templateId);
                request.SetRequestParam(RequestResponseParameters.RequestParams_Get_MailMergeImageInfo.ImageId, imageId);

                CBResponse response = null;
                if (Request(request, (int)RequestResponseParameters.ResponseParms_Get_MailMergeImageInfo.Count, out response))
                {
                    imageName = response.GetRequestParamString(RequestResponseParameters.ResponseParms_Get_MailMergeImageInfo.ImangeName);
                    // The direct (long) cast requires a boxed long; a boxed int would throw
                    // InvalidCastException, which the catch below sends to the handler.
                    imageSize = (long)response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Get_MailMergeImageInfo.ImageSize);
                    returnValue = response.GetRequestParam((int)RequestResponseParameters.ResponseParms_Get_MailMergeImageInfo.ImagePtr) as byte[];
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
