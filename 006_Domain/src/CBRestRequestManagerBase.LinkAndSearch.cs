/*
 * Wraps one remote API call per public method, covering object deletion, many-to-many linking,
 * bulk field replacement over a result set, import-settings storage, mail settings, tabular views,
 * search settings and searches, and permission checks. Each method builds a CBAPIRequest through
 * GetRequest from a remote method name and, for writes, RequestType.Set. It then appends its
 * arguments with Add in a fixed order, sends the request with Request, and in most cases passes
 * the response to HandleResponse before reading positional values back out of it. Id lists are
 * flattened into comma-separated strings before sending, and LinkObjects splits long lists across
 * several requests. IsLoggedIn reads the class's _sessionId field and sends nothing when it is
 * empty.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using MesaUtilities.PracticePacksModels;
using System.Linq;
using System.CodeDom;
using Stripe;
using System.Text;
using System.Data;
using Mesa;
using Models;

namespace Domain
{
	/// <summary>
	/// Base class with implementation used by Http and Https versions of RestRequestManager
	/// </summary>
	public partial class CBRestRequestManagerBase : ICBRequestManager
	{

        #region IRequestManager Members

        #region Krypton
        /// <summary>
        /// Overload for callers that do not need the server's message: it forwards with
        /// confirmedDelete left at true and discards both the message and the success flag.
        /// </summary>
        public void DeleteObject(Guid objectId)
        {
            string deleteMessage = string.Empty;
            this.DeleteObject(objectId, out deleteMessage);
        }

        /// <summary>
        /// Reports success only as "the first response value parsed to a non-empty string", so an
        /// empty or missing message gives false. The outcome depends only on that message, not on
        /// any separate status value.
        /// </summary>
        public bool DeleteObject(Guid objectId, out string deleteMessage,
            bool confirmedDelete = true)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_MesaObjectDelete",
                RequestType = RequestType.Set
            });
            // Values are appended in sequence, id first and confirmation flag second; swapping
            // these two Add calls changes what the remote method receives in each slot.
            request.Add(objectId);
            request.Add(confirmedDelete);

            var response = this.Request(request);
            // HandleResponse is called before the message is read, so whatever it does with the
            // response happens before response.Get(0) is accessed.
            this.HandleResponse(response);
            deleteMessage = response.Get(0).ParseString();
            return !string.IsNullOrEmpty(deleteMessage);
        }

        /// <summary>
        /// Same wrapper pattern as the single-id DeleteObject: confirmedDelete stays true and the
        /// message and result are thrown away.
        /// </summary>
        public void DeleteObjects(List<Guid> objectIds)
        {
            string deleteMessage = string.Empty;
            this.DeleteObjects(objectIds, out deleteMessage);
        }

        /// <summary>
        /// Sends the whole list in a single request as one comma-separated string, unlike
        /// LinkObjects, which splits long lists into several requests.
        /// </summary>
        public bool DeleteObjects(List<Guid> objectIds, out string deleteMessage,
            bool confirmedDelete = true)
        {
            // A null or empty list returns false with an empty message and sends no request;
            // without this guard objectIds[0] below would throw.
            if (objectIds.CollectionIsNullOrEmpty<Guid>())
            {
                deleteMessage = string.Empty;
                return false;
            }

            //assemble comma seperated list.
            //Guids are 36 chars each + 1 char for comma SEPARATOR
            StringBuilder sb = new StringBuilder((objectIds.Count * 36) + (objectIds.Count - 1));
            // The first id is written bare and every later id gets a leading comma, so there is
            // never a trailing separator. With three ids the length is 36 + 37 + 37 = 110, which
            // equals the capacity computed above, 3 × 36 + 2.
            sb.Append(objectIds[0].ToString());
            for (int i = 1; i < objectIds.Count; i++)
            {
                sb.AppendFormat(",{0}", objectIds[i].ToString());
            }
            // The private overload takes confirmedDelete before the out parameter, so the
            // arguments are reordered here rather than passed straight through.
            return this.DeleteObjects(sb.ToString(), confirmedDelete, out deleteMessage);
        }

        /// <summary>
        /// Receives an already joined id string; its success rule matches the single-object delete,
        /// true only when the first response value parses to a non-empty message.
        /// </summary>
        private bool DeleteObjects(string objectIdsCsv, bool confirmedDelete, out string deleteMessage)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_MesaObjectDeleteMultiple",
                RequestType = RequestType.Set
            });
            request.Add(objectIdsCsv);
            request.Add(confirmedDelete);
            var response = this.Request(request);
            
            this.HandleResponse(response);
            deleteMessage = response.Get(0).ParseString();
            return !string.IsNullOrEmpty(deleteMessage);
        }

        /// <summary>
        /// The first response value is returned through an as cast, so a missing value or a value
        /// of any type other than string comes back as null rather than throwing.
        /// </summary>
        public string CheckPracticePacksExportPassword(string userPWToCheck)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_CheckPracticePacksExportPassword"
            });
            request.Add(userPWToCheck);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// removeInvalidQueries is the only parameter sent; the schema comes back as the first
        /// response value, or null if that value is not a string.
        /// </summary>
        public string ExportAllSchema(bool removeInvalidQueries)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_ExportAllSchema"
            });

            request.Add(removeInvalidQueries);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// Uses the shorter GetRequest(name, type) overload. The requirements model is sent as a
        /// single object, and a reply that is not an ImportSettingsModel becomes null through the
        /// as cast.
        /// </summary>
        public ImportSettingsModel ExportSpecifiedSchema(PracticePacksExportRequirementsModel requiredSchema)
        {
            CBAPIRequest request = this.GetRequest("Get_ExportSpecifiedSchema", RequestType.Get);
            request.Add(requiredSchema);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as ImportSettingsModel;
        }

        /// <summary>
        /// The ids arrive already as one string, so the caller must do the joining that
        /// DeleteObjects(List&lt;Guid&gt;) does internally. The result is read with ParseString, as
        /// in the delete methods, rather than with an as cast.
        /// </summary>
        public string GetDeleteConfirmationMessages(string objectIds)
        {
            CBAPIRequest request = this.GetRequest("Get_GetDeleteConfirmationMessages", RequestType.Get);
            request.Add(objectIds);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0).ParseString();
        }

        /// <summary>
        /// Fire-and-check call: the response goes to HandleResponse and no value is read back.
        /// </summary>
        public void ForceDeleteUser(Guid userId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_ForceDeleteUser",
                RequestType = RequestType.Set
            });

            request.Add(userId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }
        /// <summary>
        /// This method and the six that follow share one shape: one model XML string goes to a
        /// differently named Get method, and the first response value is returned cast to string,
        /// or null when it is not a string. Only the remote method name differs between them.
        /// </summary>
        public string GetObjectCollisions(string modelXml)
        {
            CBAPIRequest request = this.GetRequest("Get_GetObjectCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        public string GetFieldCollisions(string modelXml)
        {
            CBAPIRequest request = this.GetRequest("Get_GetFieldCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        public string GetQueryCollisions(string modelXml)
        {
            CBAPIRequest request = this.GetRequest("Get_GetQueryCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        public string GetDocMergeTemplateCollisions(string modelXml)
        {
            CBAPIRequest request = this.GetRequest("Get_GetDocMergeTemplateCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        public string GetEmailMergeTemplateCollisions(string modelXml)
        {
            CBAPIRequest request = this.GetRequest("Get_GetEmailMergeTemplateCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        public string GetWorkflowCollisions(string modelXml)
        {
            CBAPIRequest request = this.GetRequest("Get_GetWorkflowCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }
        public string GetFormLayoutCollisions(string modelXml)
        {
            CBAPIRequest request = this.GetRequest("Get_GetFormLayoutCollisions", RequestType.Get);
            request.Add(modelXml);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// Takes the schema id as a string, not a Guid, and returns the first response value as a
        /// string, or null.
        /// </summary>
        public string GetImportSettingsModelBySchemaId(string schemaId)
        {
            CBAPIRequest request = this.GetRequest("Get_GetImportSettingsModelBySchemaId", RequestType.Get);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// Identical to GetImportSettingsModelBySchemaId apart from the remote method name it
        /// calls.
        /// </summary>
        public string GetOriginalImportSettingsModelBySchemaId(string schemaId)
        {
            CBAPIRequest request = this.GetRequest("Get_GetOriginalImportSettingsModelBySchemaId", RequestType.Get);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
            return response.Get(0) as string;
        }

        /// <summary>
        /// Sends the complete model XML followed by the schema id; no value is read back after
        /// HandleResponse.
        /// </summary>
        public void SaveImportSettingsModel(string modelXml, string schemaId)
        {
            CBAPIRequest request = this.GetRequest("Set_SaveImportSettingsModel", RequestType.Set);
            request.Add(modelXml);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// isFirstSave is passed through unchanged, and this method keeps no record of earlier
        /// pieces. The caller must therefore supply the right flag and send the pieces in the
        /// intended order.
        /// </summary>
        public void SavePieceOfImportSettingsModel(string modelXmlPiece, string schemaId, bool isFirstSave)
        {
            CBAPIRequest request = this.GetRequest("Set_SavePieceOfImportSettingsModel", RequestType.Set);
            request.Add(modelXmlPiece);
            request.Add(schemaId);
            request.Add(isFirstSave);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sends only the schema id; the remote method name is the only difference from
        /// DeleteImportSettingsModel below.
        /// </summary>
        public void WriteImportSettingsModelFromOriginal(string schemaId)
        {
            CBAPIRequest request = this.GetRequest("Set_WriteImportSettingsModelFromOriginal", RequestType.Set);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        public void DeleteImportSettingsModel(string schemaId)
        {
            CBAPIRequest request = this.GetRequest("Set_DeleteImportSettingsModel", RequestType.Set);
            request.Add(schemaId);
            var response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Joins the non-empty ids into comma-separated chunks and sends each chunk as its own
        /// request, all with the same main object and link flag.
        /// </summary>
        public void LinkObjects(Guid mainObject, bool link,
            params Guid[] objectsToLink)
        {
            // A null or zero-length array throws ArgumentException. An array holding only
            // Guid.Empty values passes this check, but then sends no request at all.
            if(objectsToLink.CollectionIsNullOrEmpty<Guid>())
            {
                throw new ArgumentException("No objects were specified to link.",
                    "objectsToLink");
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < objectsToLink.Length; i++)
            {
                // Guid.Empty entries are skipped and never reach the server.
                if(objectsToLink[i] != Guid.Empty)
                {
                    // A comma is written only when the buffer already holds an id, so the first id
                    // after a flush starts the new chunk without a leading separator.
                    if(sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    
                    sb.Append(objectsToLink[i]);
                    // n ids occupy 37n − 1 characters. The buffer first reaches the threshold at n
                    // = 214 (7917 characters, while 213 ids give 7880), so each full chunk carries
                    // 214 ids and is sent at once.
                    if (sb.Length >= 7900)
                    {
                        LinkObjects(mainObject, sb.ToString(), link);
                        // Clearing the buffer is what turns the next id into the start of a fresh
                        // chunk; without it every later request would resend the ids already
                        // linked.
                        sb.Length = 0;
                    }
                }
            }

            // Sends the final partial chunk. When the id count is an exact multiple of 214, the
            // buffer is already empty here and no extra request goes out.
            if (sb.Length > 0)
            {
                LinkObjects(mainObject, sb.ToString(), link);
            }
        }

        /// <summary>
        /// Does nothing for a null or empty string. Otherwise it sends main object, id string and
        /// link flag, in that order, as one Set request.
        /// </summary>
        private void LinkObjects(Guid mainObject, string objectsToLink, bool link)
        {
            if (!string.IsNullOrEmpty(objectsToLink))
            {
                CBAPIRequest request = this.GetRequest(new RequestMethod() 
                {
                    MethodName = "Set_MesaObjectRelateManyToMany",
                    RequestType = RequestType.Set
                });

                request.Add(mainObject);
                request.Add(objectsToLink);
                request.Add(link);
                var response = this.Request(request);

                this.HandleResponse(response);
            }
        }

        /// <summary>
        /// Unlike LinkObjects, the string array is sent whole in one request, with no Guid.Empty
        /// filtering and no chunking. Only a null or empty array is rejected.
        /// </summary>
        public void LinkMultipleObjects(Guid resultId, bool link, string[] objectsToLink)
        {
            if (objectsToLink.CollectionIsNullOrEmpty<string>())
            {
                throw new ArgumentException("No objects were specified to link.",
                    "objectsToLink");
            }
            
            {
                // The bare braces only open a scope for the locals; the request is always sent
                // once the guard above has passed.
                CBAPIRequest request = this.GetRequest(new RequestMethod()
                {
                    MethodName = "Set_MesaObjectRelateResultToMany",
                    RequestType = RequestType.Set
                });

                request.Add(resultId);
                request.Add(objectsToLink);
                request.Add(link);
                var response = this.Request(request);

                this.HandleResponse(response);
            }
        }

        /// <summary>
        /// Applies one value to a field across the rows of a result set and returns the server's
        /// validation result.
        /// </summary>
        public MultiSelectValidationResult ValidateAndReplaceMultipleFields(Guid resultId, int rowCount, int objectType,
            int parentFieldType, int itemType, string selectedValue, string universalDateTime, bool resetAll)
        {
            // A missing value is accepted only when resetAll is true. With resetAll false, both
            // null and "" throw before any request is built.
            if (!resetAll && string.IsNullOrEmpty(selectedValue))
            {
                throw new ArgumentException("Updated value missing. Select 'Reset this field to empty' checkbox to set empty value.", "selectedValue");
            }

            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_ValidateAndReplaceMultipleFields",
                RequestType = RequestType.Set
            });

            // Seven values are appended in this fixed order, and ReplaceMultipleFields below sends
            // the same sequence.
            request.Add(resultId);
            request.Add(rowCount);
            request.Add(objectType);
            request.Add(parentFieldType);
            request.Add(itemType);
            request.Add(selectedValue);
            request.Add(universalDateTime);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            // Read through the response indexer rather than Get(0); a value of another type yields
            // null through the as cast.
            return response[0] as MultiSelectValidationResult;
        }

        /// <summary>
        /// Same guard and parameter sequence as ValidateAndReplaceMultipleFields, but it calls the
        /// replacing method and reads no result back.
        /// </summary>
        public void ReplaceMultipleFields(Guid resultId, int rowCount, int objectType,
            int parentFieldType, int itemType, string selectedValue, string universalDateTime, bool resetAll)
        {
            if(!resetAll && string.IsNullOrEmpty(selectedValue))
            {
                throw new ArgumentException("Updated value missing. Select 'Reset this field to empty' checkbox to set empty value.", "selectedValue");
            }

            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_ReplaceMultipleFields",
                RequestType = RequestType.Set
            });

            request.Add(resultId);
            request.Add(rowCount);
            request.Add(objectType);
            request.Add(parentFieldType);
            request.Add(itemType);
            request.Add(selectedValue);
            request.Add(universalDateTime);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sends the result id, row count, object type and layout id in that order; no value is
        /// returned.
        /// </summary>
        public void MultiSelectSetLayoutId(Guid resultId, int rowCount, int objectType, int layoutId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_MultiSelectSetLayoutId",
                RequestType = RequestType.Set
            });

            request.Add(resultId);
            request.Add(rowCount);
            request.Add(objectType);
            request.Add(layoutId);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }


        /// <summary>
        /// newField1Value is typed Object, so any value is accepted here and is added to the
        /// request as given.
        /// </summary>
        public void Set_UpdateField1AndStoreInField2(Guid resultId, int field1Type, int field2Type, Object newField1Value)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_UpdateField1AndStoreInField2",
                RequestType = RequestType.Set
            });

            request.Add(resultId);
            request.Add(field1Type); //the field to change
            request.Add(field2Type); //the field to copy the changed field into
            request.Add(newField1Value); //the new value for the field to change
                                             
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sends only the result id and object type; the response is checked and nothing is
        /// returned.
        /// </summary>
        public void Set_UpdateBillingTablesByResultSet(Guid resultId, int objectType)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_UpdateBillingTablesByResultSet",
                RequestType = RequestType.Set
            });

            request.Add(resultId);
            request.Add(objectType);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// The settings object is sent whole as the only parameter.
        /// </summary>
        public void SendTestEmail(UserMailServerSettings settings)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_SendTestEmail",
                RequestType = RequestType.Set
            });
            request.Add(settings);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// updatePassword defaults to false and is sent after the settings object.
        /// </summary>
        public void SetDefaultMailServerSettings(UserMailServerSettings settings, bool updatePassword = false)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_SaveDefaultMailServerSettings",
                RequestType = RequestType.Set
            });
            request.Add(settings);
            request.Add(updatePassword);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Takes no parameters, reads slot 0 through the indexer, and returns null when that value
        /// is not a UserMailServerSettings. Unlike most methods here, it does not pass the response
        /// to HandleResponse.
        /// </summary>
        public UserMailServerSettings GetDefaultMailServerSettings()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() { MethodName = "Get_GetDefaultMailServerSettings" });
            CBAPIResponse response = this.Request(request);
            return response[0] as UserMailServerSettings;
        }
        /// <summary>
        /// The server returns the ids as XML. It is parsed into a DataSet, and the first column of
        /// the "Objects" table is copied into a Guid array.
        /// </summary>
        public Guid[] GetObjectIdsByFieldValueFromFilteredList(Guid resultId, string[] fields)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_ObjectIdsByFieldValueFromFilteredList"
            });
            request.Add(resultId);
            request.Add(fields);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // This empty DataSet is only a placeholder; it is replaced before use whenever slot 0
            // is present.
            DataSet result = new DataSet();
            if (response.Get(0) != null)
            {
                result = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
                if (result != null)
                {
                    // Expects a table named "Objects" in the parsed DataSet, and its first column
                    // must hold Guid values for the cast below to succeed.
                    DataTable table = result.Tables["Objects"];
                    DataRow row = null;

                    // The array is sized to the row count up front, so a null row leaves its slot
                    // at the default Guid.Empty instead of shortening the result.
                    Guid[] items = new Guid[table.Rows.Count];
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        row = table.Rows[i];
                        if (row != null)
                        {
                            items[i] = (Guid)row[0];
                        }
                    }

                    return items;
                }
            }
            // Returns null both when the response carries no value and when XmlToDataSet returns
            // null, while a table with zero rows gives an empty array.
            return null;
        }

        /// <summary>
        /// Returns the first entry of response.RequestParameters.parms rather than a value read
        /// through Get(0) or the indexer, so the caller receives an untyped object.
        /// </summary>
        public object GetFieldValue(Guid objectId, int objectType, int itemType)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_FieldValue"
            });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(itemType);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.RequestParameters.parms[0];
        }

        /// <summary>
        /// Sends no parameters; the recent items come back as an array built from slot 0 by
        /// GetArray.
        /// </summary>
        public ListItem[] GetRecentList()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm2_GetRecentItems"
            });

            var response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<ListItem>(0);
        }

        #endregion //Krypton

        #region Zen
        /// <summary>
        /// Sends the field id and the property array, and returns slot 0 as a CBFormCell, or null
        /// when it is of another type.
        /// </summary>
        public CBFormCell GetFieldCellLayout(string fieldId, FormLayoutPropertiesDTO[] propertyValues)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetFieldCellLayout"
            });

            request.Add(fieldId);
            request.Add(propertyValues);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response[0] as CBFormCell;
        }


        /// <summary>
        /// secureUrls is sent as given after the contact id; the single member is cast from slot 0.
        /// </summary>
        public LinkedInMember GetLinkedInMember(Guid contactId, bool secureUrls)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetLinkedInMember"
            });

            request.Add(contactId);
            request.Add(secureUrls);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as LinkedInMember;
        }

        /// <summary>
        /// Same parameters as GetLinkedInMember, but calls the plural find method and reads slot 0
        /// as an array.
        /// </summary>
        public LinkedInMember[] FindLinkedInMember(Guid contactId, bool secureUrls)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_FindLinkedInMembers"
            });

            request.Add(contactId);
            request.Add(secureUrls);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<LinkedInMember>(0);
        }

        /// <summary>
        /// Company counterpart of GetLinkedInMember: company id first, then the secureUrls flag.
        /// </summary>
        public LinkedInCompany GetLinkedInCompany(Guid companyId, bool secureUrls)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetLinkedInCompany"
            });

            request.Add(companyId);
            request.Add(secureUrls);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as LinkedInCompany;
        }

        /// <summary>
        /// Company counterpart of FindLinkedInMember, returning the array built from slot 0.
        /// </summary>
        public LinkedInCompany[] FindLinkedInCompany(Guid companyId, bool secureUrls)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_FindLinkedInCompanies"
            });

            request.Add(companyId);
            request.Add(secureUrls);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<LinkedInCompany>(0);
        }

        /// <summary>
        /// Returns false without a network call when no session id is set. Otherwise it probes the
        /// server with a cheap setting lookup and treats only error code 52 as "not logged in".
        /// </summary>
        public bool IsLoggedIn()
        {
            if (_sessionId == Guid.Empty)
            {
                return false;
            }

            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_GetServerSetting"
            });

            // A fixed setting name is requested; the value itself is never read, since the call
            // only tests whether the session is accepted.
            request.Add("EnterpriseServerId");
            
            CBAPIResponse response = this.Request(request);
            // HandleResponse is not called in this method. The error code is inspected directly,
            // so any code other than 52, including other failures, leads to true.
            if (response.ErrorCode == 52)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The enum is sent as its underlying int; the first response value is parsed to bool with
        /// false passed as the fallback.
        /// </summary>
        public bool HasPermissions(UserPermissions permission)
        {
            var request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_VerifyUserPermission"
            });

            request.Add((int)permission);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseBoolean(false);
        }
        #endregion //Zen

        /// <summary>
        /// Sends the key and sub-key as two strings and parses slot 0 to bool with a fallback of
        /// false, the same pattern as HasPermissions.
        /// </summary>
        public bool GetPerUserPermission(string permissionkey, string permissionSubKey)
        {
            var request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_GetPerUserPermission"
            });

            request.Add(permissionkey);
            request.Add(permissionSubKey);

            var response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseBoolean(false);

        }

        /// <summary>
        /// Same two parameters as SetInactive below but a different remote method; the object id is
        /// sent first, then the flag.
        /// </summary>
        public void SetTemplateInactive(Guid objectId, bool inactive)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_MemorizedItemDetailInactive",
                RequestType = RequestType.Set
            });

            request.Add(objectId);
            request.Add(inactive);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sends the object id and the inactive flag; nothing is read back after HandleResponse.
        /// </summary>
        public void SetInactive(Guid objectId, bool inactive)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_MesaObjectSetInactive",
                RequestType = RequestType.Set
            });

            request.Add(objectId);
            request.Add(inactive);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Returns slot 0 parsed as bool with false as the fallback.
        /// </summary>
        public bool CompleteActivity(Guid activityId, string status, string completeDate, string completeNotes)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_CompleteActivity",
                RequestType = RequestType.Set
            });

            request.Add(activityId);
            request.Add(status);
            // The notes are appended before the date, the reverse of this method's parameter list,
            // so the request order must be kept as written rather than following the signature.
            request.Add(completeNotes);
            request.Add(completeDate);
            
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response[0].ParseBoolean(false);
        }

        /// <summary>
        /// Sends only the activity id; no value is read back.
        /// </summary>
        public void ReopenActivity(Guid activityId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_ReopenActivity",
                RequestType = RequestType.Set
            });

            request.Add(activityId);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// ObjectType in the returned model is copied from the argument. The three flags come from
        /// response slots 0, 1 and 2, each parsed to bool with false as the fallback.
        /// </summary>
        public RelatedFilterModel GetRelatedFilter(int objectType)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_TabularViewGetFilter"
            });

            request.Add(objectType);
            var response = this.Request(request);
            this.HandleResponse(response);

            return new RelatedFilterModel()
            {
                ObjectType = objectType,
                ShowInactive = response[0].ParseBoolean(false),
                ShowFromLinked = response[1].ParseBoolean(false),
                ShowCompleted = response[2].ParseBoolean(false)
            };
        }

        /// <summary>
        /// A null filter sends nothing. Otherwise the four values are sent in the same order that
        /// GetRelatedFilter reads them back, with ObjectType first.
        /// </summary>
        public void SetRelatedFilter(RelatedFilterModel filter)
        {
            if (filter != null)
            {
                CBAPIRequest request = this.GetRequest(new RequestMethod()
                {
                    MethodName = "Crm_TabularViewSetFilter",
                    RequestType = RequestType.Set
                });

                request.Add(filter.ObjectType);
                request.Add(filter.ShowInactive);
                request.Add(filter.ShowFromLinked);
                request.Add(filter.ShowCompleted);

                var response = this.Request(request);

                this.HandleResponse(response);
            }
        }

        /// <summary>
        /// Sends the object type and the layout id, and returns slot 0 as an IFormLayout, or null.
        /// </summary>
        public IFormLayout GetHomePageLayout(int objectType, int layoutId)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetHomePageLayout"
            });

            request.Add(objectType);
            request.Add(layoutId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response[0] as IFormLayout;
        }

        public int SaveHomePageLayout(IFormLayout layout)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_SaveHomePageLayout",
                RequestType = RequestType.Set
            });

            request.Add(layout);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // The first response value is parsed to int with -1 as the fallback, so callers can
            // test for -1.
            return response[0].ParseInteger(-1);
        }

        /// <summary>
        /// A Set request with no parameters; only the outcome that HandleResponse deals with
        /// matters here.
        /// </summary>
        public void CheckFindResultsExists()
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_CheckFindResultsExists",
                RequestType = RequestType.Set
            });

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// The view type enum is sent as its int value after the object type.
        /// </summary>
        public CustomViewInfo[] GetCustomViews(int objectType, TabularViewType viewType)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm2_GetCustomViews"
            });
            request.Add(objectType);
            request.Add((int)viewType);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<CustomViewInfo>(0);
        }

        /// <summary>
        /// Sends the object type and the public-queries flag; the query list is built from slot 0.
        /// </summary>
        public StoredQueryInfo[] GetStoredQueries(int objectType, bool getPublicQueries)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod() { MethodName = "Get_DataViewQueryList" });
            request.Add(objectType);
            request.Add(getPublicQueries);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<StoredQueryInfo>(0);
        }

        /// <summary>
        /// Sends only the object type; the charts come back as an array from slot 0.
        /// </summary>
        public MesaChartSettingsBase[] GetAllChartsByObjectType(int objectType)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_AllChartsByObjectType"
            });
            request.Add(objectType);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.GetArray<MesaChartSettingsBase>(0);
        }

        /// <summary>
        /// Four values in order: object type, view type as int, the view array, and the
        /// default-list flag.
        /// </summary>
        public void SaveCustomViews(int objectType, TabularViewType viewType, CustomViewInfo[] customViewList, bool isDefaultList)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_TabularViewSave",
                RequestType = RequestType.Set
            });
            request.Add(objectType);
            request.Add((int)viewType);
            request.Add(customViewList);
            request.Add(isDefaultList);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Gets the search index entries for the specified object type.
        /// </summary>
        /// <param name="objectType">The object type.</param>
        /// <returns></returns>
        public ObjectSearchSettings GetObjectTypeSearchSettings(int objectType, bool isGlobalConflictCheck = false)
        {
            // isGlobalConflictCheck defaults to false and is always sent after the object type.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_GetObjectTypeSearchSettings"
            });
            request.Add(objectType);
            request.Add(isGlobalConflictCheck);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as ObjectSearchSettings;
        }


        /// <summary>
        /// The int array is sent as one parameter, in the order the caller supplies.
        /// </summary>
        public void SortSearchObjects(int[] sortedObjectTypes)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_UpdateObjectTypeSearchOrder",
                RequestType = RequestType.Set
            });
            request.Add(sortedObjectTypes);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Save the search index entries for the specified object type
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="fieldIds"></param>
        public void SaveFieldSearchSettings(int objectType, string[] fieldIds)
        {
            // Sends the object type followed by the whole field id array in one request.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_SaveFieldSearchSettings",
                RequestType = RequestType.Set
            });
            request.Add(objectType);
            request.Add(fieldIds);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Save the search settings for the various object types
        /// </summary>
        /// <param name="searchSettings"></param>
        public ObjectSearchSettings[] SaveSearchSettings(ObjectSearchSettings[] searchSettings, bool isGlobalConflictCheck = false)
        {

            // The saved settings come back as an array from slot 0; the conflict-check flag is
            // appended after the settings array.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Set_UpdateSearchSettings",
                RequestType = RequestType.Set
            });
            request.Add(searchSettings);

            request.Add(isGlobalConflictCheck);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<ObjectSearchSettings>(0);
        }

        /// <summary>
        /// Gets the available types of searches to be performed
        /// </summary>
        /// <returns></returns>
        public SearchViewSettings GetSearchTypes(bool isConflictCheck)
        {
            // Sends only the conflict-check flag; slot 0 is cast to SearchViewSettings, or null.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetSearchTypes"
            });
            request.Add(isConflictCheck);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as SearchViewSettings;
        }


        /// <summary>
        /// Gets the available types of searches to be performed
        /// </summary>
        /// <returns></returns>
        public SearchViewSettings GetConflictCheckTypes()
        {
            // Takes no parameters and otherwise reads its result exactly as GetSearchTypes does.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetConflictCheckTypes"
            });

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            return response.Get(0) as SearchViewSettings;
        }

        /// <summary>
        /// Performs the search specified and returns a GUID which can
        /// be used to build a filter tab for the locally found objects.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="searchValue"></param>
        /// <returns>The search results</returns>
        public ListFilterResults RunSearch(int objectType, string searchValue, Object searchObject)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_RunSearch"
            });

            request.Add(objectType);
            request.Add(searchValue);
            // The third parameter is always the literal true; callers cannot change it through
            // this method.
            request.Add(true);
            request.Add(searchObject);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // Slot 0 becomes the results Guid and slot 1 the row count, with -1 as the fallback
            // when slot 1 does not parse.
            return new ListFilterResults(
                response[0].ParseGuid(),
                response[1].ParseInteger(-1));
        }


        /// <summary>
        /// Performs the search specified and returns a GUID which can
        /// be used to build a filter tab for the locally found objects.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="searchValue"></param>
        /// <returns>The search results</returns>
        public FilterResultWithObjectType[] RunGlobalSearch(int objectType, string searchValue)
        {
            // Uses the Request overload that takes a method name and argument values directly.
            // There is no explicit GetRequest or HandleResponse call in this method.
            return this.Request("Crm_RunGlobalSearch", objectType, searchValue)
                .GetArray<FilterResultWithObjectType>(0);
        }

        /// <summary>
        /// Sends the object type, search text, results id and last search id in that order. It
        /// returns the new results Guid from slot 0 and sets rowCount from slot 1, or -1 when it
        /// does not parse.
        /// </summary>
        public Guid SearchRelatedItems(int objectType, string searchValue, Guid resultsid, out int rowCount, Guid lastSearch)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_SearchRelatedItems"
            });

            request.Add(objectType);
            request.Add(searchValue);
            request.Add(resultsid);
            request.Add(lastSearch);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            Guid id = response[0].ParseGuid();
            rowCount = response[1].ParseInteger(-1);
            return id;
        }


        /// <summary>
        /// Performs the search specified and returns results GUID with just
        /// matching objcttypes and objectids witout all the item details in an EUD object.
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="searchValue"></param>
        /// <param name="inActiveFlag"></param>
        /// <returns>The search results id</returns>
        public Guid RunSearchObjects(int objectType, string searchValue, out int rowCount, 
            int inActiveFlag = 0, int isCandidateFlag = 0)
        {
            // Both flags default to 0 and are always sent. The results id comes from slot 0 and
            // rowCount from slot 1, with -1 as its fallback.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_RunSearchObjects"
            });

            request.Add(objectType);
            request.Add(searchValue);
            request.Add(inActiveFlag);
            request.Add(isCandidateFlag);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            Guid localId = response[0].ParseGuid();
            rowCount = response[1].ParseInteger(-1);
            return localId;
        }

        /// <summary>
        /// API Lite call - Initial run of the conflict check search.
        /// </summary>
        /// <param name="searchValue"></param>
        /// <param name="inActiveFlag"></param>
        /// <returns>ConflictCheckSearchInitialResult initial result</returns>

        public ConflictCheckSearchInitialResult RunConflictCheckSearch2(string searchValue, int inActiveFlag = 0)
        {
            // Sends the search text and the inactive flag; slot 0 is returned as a
            // ConflictCheckSearchInitialResult, or null.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_RunConflictCheckSearch2"
            });

            request.Add(searchValue);
            request.Add(inActiveFlag);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            var initialResult = response.Get(0) as ConflictCheckSearchInitialResult;
            return initialResult;
        }



        /// <summary>
        /// API Lite - gets a page of conflict check result items
        /// </summary>
        public ConflictCheckSearchResultItem[] Get_ConflictCheck_ItemPage(Guid resultsId, int startIndex, int pageSize)
        {
            // Sends the results id, start index and page size in that order; the page of items is
            // built from slot 0.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_ConflictCheck_ItemPage"
            });

            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            var items = response.GetArray<ConflictCheckSearchResultItem>(0);
            return items;
        }


        /// <summary>
        /// Results of global search are summarized by object type.  This is a convenience
        /// method for transforming the results into a separate results set for each object type.
        /// </summary>
        /// <param name="resultsId"></param>
        /// <returns>results by object type</returns>
        public FilterResultForObjectTab[] SplitResultsByObjectType(Guid resultsId)
        {
            // Sends only the results id and returns the per-object-type array built from slot 0.
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Get_SplitResultsByObjectType"
            });

            request.Add(resultsId);
            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<FilterResultForObjectTab>(0);
        }

        /// <summary>
        /// The criteria object is sent whole as the only parameter.
        /// </summary>
        public SearchFilterField[] GetSearchFilters(SearchFilterCriteria filterCriteria)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetSearchFilters"
            });
            request.Add(filterCriteria);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);
            return response.GetArray<SearchFilterField>(0);
        }

        public MesaUtilities.TimeSheetModels.TimeSheetEntryLine[] GetTimeSheetTimeEntries(TimeSheetFilter filter)
        {
            CBAPIRequest request = this.GetRequest(new RequestMethod()
            {
                MethodName = "Crm_GetTimeSheetTimeEntries"
            });

            request.Add(filter);

            CBAPIResponse response = this.Request(request);
            this.HandleResponse(response);

            // A null array from GetArray is replaced with an empty array, so this method never
            // returns null.
            return response.GetArray<MesaUtilities.TimeSheetModels.TimeSheetEntryLine>(0) ?? new MesaUtilities.TimeSheetModels.TimeSheetEntryLine[0];
        }

        #endregion // IRequestManager Members
    }
}
