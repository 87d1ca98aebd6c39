/*
 * Lists the attachments linked to an object by filtering attachment records on the object's id and
 * reading the matches page by page through the request manager. Each returned object is turned
 * into a DocumentsFile that is stamped with the queried object's id and name. When the object is
 * itself an attachment, its own id is added to the filter's result set so that it is listed too.
 * Numeric grid columns from the settings passed to the constructor are added to the requested
 * fields.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Domain.GalreTec
{
    public class DocumentHelper   
    {
        private readonly ICBRequestManager _requestManager;
        private DocumentsPageSettings _settings = null;
        public DocumentsPageSettings Settings { get { return _settings; } }

        public DocumentHelper(ICBRequestManager requestManager, Models.DocumentsPageSettings settings)
        {
            _requestManager = requestManager;
            _settings = settings;
        }

        /// <summary>
        /// Gets attachment for matter or invoice
        /// </summary>
        public List<DocumentsFile> GetAttachmentRecords(NameGuidType objectInfo, int activeStatus, bool? fromLinked = null)
        {
            List<DocumentsFile> Attachments = new List<DocumentsFile>();
            FilterResult filterResult = _requestManager.FilterItemList((int)ObjectType.Attachment, -1,
                -1, objectInfo.GuidId, -1, activeStatus, fromLinked, -1, "", false);

            if (objectInfo.Type == (int) ObjectType.Attachment)
            {
                List<Guid> guids = new List<Guid>();
                guids.Add(objectInfo.GuidId);
                // Adds the attachment's own id to the server-side result set and raises RowCount
                // by one, so the paging loop also reads that extra row.
                _requestManager.UploadResultSet(filterResult.ResultsId, guids);
                filterResult.RowCount += 1;
            }

            if (filterResult.RowCount > 0)
            {
                int pageSize = 100;
                ObjectListRequest request = new ObjectListRequest
                {
                    ResultsId = filterResult.ResultsId,
                    StartIndex = 1,
                    PageSize = pageSize,
                    ObjectType = (int)ObjectType.Attachment,
                    Fields = new List<int> { 1408, 1410, 1414, 1235, 1417, 1111 },
                    PropertyFields = new List<ObjectField> { ObjectField.AttachmentCategory, ObjectField.CurrentUsers, ObjectField.Status }
                };
                CbGridSettings gridSettings = Settings.DocumentsGridSettings;
                List<GridColumn> csAssumedColumns = new List<GridColumn>();
                // Only columns with a positive ItemType are added to the request; columns with
                // only a FieldId are not requested here.
                if (!MesaUtilsBase.CollectionIsNullOrEmpty(gridSettings.Columns))
                {
                    for (int i = 0; i < gridSettings.Columns.Count; i++) 
                    {
                        GridColumn column = gridSettings.Columns[i];
                        if (column.ItemType > 0)
                        {
                            csAssumedColumns.Add(column);
                        }
                    }
                }
                if (csAssumedColumns.Count > 0) 
                {
                    request.Fields.AddRange(csAssumedColumns.Select(a => a.ItemType));
                }
                // Reads in pages of 100. For example, with RowCount 250 the loop requests start
                // indexes 1, 101 and 201, then stops at 301.
                while (request.StartIndex <= filterResult.RowCount)
                {
                    ObjectListResult response = _requestManager.ObjectListRequest(request);
                    if (response != null && !MesaUtilsBase.CollectionIsNullOrEmpty(response.Objects))
                    {

                        foreach (var BasicObject in response.Objects)
                        {
                            DocumentsFile att = GetAttachmentObject(objectInfo, BasicObject, csAssumedColumns);
                            if (att != null)
                            {
                                Attachments.Add(att);
                            }
                        }
                    }
                    request.StartIndex += pageSize;
                }
                // Clears the server-side result set once the last page has been read.
                _requestManager.ClearResultSet(filterResult.ResultsId);
            }

            // Sorting by Name makes the output order independent of page order.
            Attachments = Attachments.OrderBy(a => a.Name).ToList();
            return Attachments;
        }

        /// <summary>
        /// Returns null for a null object, and GetAttachmentRecords skips nulls. LinkedToId and
        /// LinkedToName come from the queried object. FileSize is 0 when the value of field 1414
        /// does not parse as an integer.
        /// </summary>
        private DocumentsFile GetAttachmentObject(NameGuidType objectInfo, BasicObject BasicObject, List<GridColumn> additionalFields = null)
        { 
            DocumentsFile att = null;
            if (BasicObject != null)
            {
                att = new DocumentsFile();
                att.Id = BasicObject.ObjectId;
                att.Name = BasicObject.Name;
                att.ObjectType = (int)ObjectType.Attachment;
                att.Category = MesaUtilsBase.ParseString(BasicObject.GetDataValue(1000242));
                att.FileSize = MesaUtilsBase.ParseInteger(BasicObject.GetDataValue(1414), 0);
                att.LinkedToId = objectInfo.GuidId;
                att.LinkedToName = objectInfo.Name;
                att.FileDate = MesaUtilsBase.ParseString(BasicObject.GetDataValue(1111));
            }
            return att;
        }
    }
}
