/*
 * Client-side wrappers that turn schema, lookup, object, audit, portal, secure-chat, text-message
 * and reporting calls into remote requests. Each method follows the same sequence. GetRequest
 * names a server method, and the arguments are added in the positional order the server reads
 * them. Request sends the call, and HandleResponse checks the reply before any response slot is
 * read. Results come back in numbered slots and are converted in one of three ways: MesaUtilsBase
 * parsers that fall back to defaults, `as` casts that yield null, or direct casts that throw on a
 * wrong type. These methods keep no state between calls; only the ref parameters of
 * LookupGetObjectsOutlook carry values back to the caller.
 */
using System;
using System.Data;
using System.Linq;
using MesaUtilities;
using Mesa;
using System.Collections.Generic;

namespace Domain
{
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Asks the server where an item is stored: slot 0 of the reply is read as the table name
        /// and slot 1 as the column name.
        /// </summary>
        public void ItemGetTableInformation(int objectType, int itemType, out string tableName, out string columnName)
        {
            // Both out values are assigned up front so they are definitely set on every path; they
            // are replaced once the reply has been checked.
            tableName = string.Empty;
            columnName = string.Empty;

            var request = GetRequest(new RequestMethod { MethodName = "Get_ItemGetTableInformation" });

            request.Add(objectType);
            request.Add(itemType);

            CBAPIResponse response = Request(request);

            // HandleResponse runs before any slot is read; every method in this class keeps that
            // order.
            HandleResponse(response);

            tableName = MesaUtilsBase.ParseString(response[0]);
            columnName = MesaUtilsBase.ParseString(response[1]);
        }

        /// <summary>
        /// Splits a reporting field reference on the server; slot 0 is the success flag returned to
        /// the caller and slots 1 to 3 fill the out values.
        /// </summary>
        public bool ParseReportingField(string reportField, out int fieldObjectType, out int fieldType, out string chain)
        {
            // -1 marks an unknown object or field type, and the same -1 is the fallback when a
            // reply slot does not parse as an integer.
            fieldObjectType = -1;
            fieldType = -1;
            chain = string.Empty;

            var request = GetRequest(new RequestMethod { MethodName = "Get_ParseReportingField" });

            request.Add(reportField);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            fieldObjectType = MesaUtilsBase.ParseInteger(response[1], -1);
            fieldType = MesaUtilsBase.ParseInteger(response[2], -1);
            chain = MesaUtilsBase.ParseString(response[3]);

            // A missing or unparsable flag counts as false, so a false result covers both a
            // rejected field and an unreadable reply.
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Reports whether a date item also carries a time part; an unparsable reply yields false.
        /// </summary>
        public bool IsDateWithTime(int objectType, int itemType)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_IsDateWithTime" });

            request.Add(objectType);
            request.Add(itemType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Returns the item's type as the FieldType enum, with FieldType.Unknown as the result for
        /// a null or unparsable slot.
        /// </summary>
        public FieldType FieldTypeGet(int objectType, int itemType)
        {
            var request = GetRequest("Get_FieldTypeGet", RequestType.Get);

            request.Add(objectType);
            request.Add(itemType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            // A null slot falls through to FieldType.Unknown; the number comes back as a plain
            // integer, which does not unbox to the enum.
            var answer = response[0] == null ? (FieldType?)null : (FieldType)MesaUtilsBase.ParseInteger(response[0], (int)FieldType.Unknown);

            // answer is null only when slot 0 was null. For example, a slot holding 5 gives
            // (FieldType)5, and a non-numeric string gives FieldType.Unknown through the parser
            // default.
            if (answer.HasValue)
            {
                return answer.Value;
            }

            return FieldType.Unknown;
        }

        /// <summary>
        /// Fetches the schema items the server offers as lookup fields for the given object and
        /// lookup type.
        /// </summary>
        public List<SchemaItem> GetLookupFields(int objectType, int lookupType)
        {
            var request = GetRequest("Get_GetLookupFields", RequestType.Get);

            request.Add(objectType);
            request.Add(lookupType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            var schemaItems = response.GetArray<SchemaItem>(0);

            var retval = new List<SchemaItem>();

            // A null or empty array from the reply yields an empty list, so this method never
            // returns null.
            if ((schemaItems != null) && schemaItems.Length > 0)
            {
                retval.AddRange(schemaItems);
            }

            return retval;
        }

        /// <summary>
        /// Same shape as GetLookupFields but for the items on an object's form; when nothing comes
        /// back, the result is an empty list rather than null.
        /// </summary>
        public List<SchemaItem> GetObjectFormItems(int objectType)
        {
            var request = GetRequest("Get_GetObjectFormItems", RequestType.Get);

            request.Add(objectType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            var schemaItems = response.GetArray<SchemaItem>(0);

            var retval = new List<SchemaItem>();

            if ((schemaItems != null) && schemaItems.Length > 0)
            {
                retval.AddRange(schemaItems);
            }

            return retval;
        }

        public CBDateFormat GetDefaultDateFormat(int objectType, int itemType)
        {
            var request = GetRequest("Get_GetDefaultDateFormat", RequestType.Get);

            request.Add(objectType);
            request.Add(itemType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            // The `as` cast returns null when slot 0 is empty or holds another type, so callers
            // must handle a null format.
            return (response[0] as CBDateFormat);
        }

        public PluginInfo GetPluginInfoById(int objectType)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetPluginInfoById" });

            request.Add(objectType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            // Null when the reply slot does not hold a PluginInfo.
            return response[0] as PluginInfo;
        }

        /// <summary>
        /// Formulas for one item; as with the schema lists, a missing or empty array becomes an
        /// empty list.
        /// </summary>
        public List<FormulaModel> ReadFormulas(int objectType, int itemType)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_ReadFormulas" });

            request.Add(objectType);
            request.Add(itemType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            var formulaModels = response.GetArray<FormulaModel>(0);

            var retval = new List<FormulaModel>();

            if (formulaModels != null && formulaModels.Length > 0)
            {
                retval.AddRange(formulaModels);
            }

            return retval;
        }

        public DataTable Get_GetAppRegistry()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetAppRegistry" });

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            // Slot 0 carries the registry as XML text, which is turned into a DataSet. Only its
            // first table is returned, and the null-conditional gives null when no DataSet was
            // produced.
            var retVal = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());

            return retVal?.Tables[0];
        }

        /// <summary>
        /// Role data comes back as XML in slot 0 and is returned as a whole DataSet; the four
        /// arguments go out in signature order.
        /// </summary>
        public DataSet UsersGetRoles(int type, string nameSearchString, bool findInactive, bool getFullRoleDetails)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_UsersGetRoles" });

            request.Add(type);
            request.Add(nameSearchString);
            request.Add(findInactive);
            request.Add(getFullRoleDetails);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
            return MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
        }

        /// <summary>
        /// Default field values for one user and object type are read from the XML in slot 0.
        /// </summary>
        public DataSet GetDefaultValues(Guid userId, int objectType, bool allFields)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetDefaultValues" });

            request.Add(userId);
            request.Add(objectType);
            request.Add(allFields);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
        }

        public List<int> ItemsGetByCtsType(int objectType)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_ItemsGetByCtsType", RequestType = RequestType.Get });

            request.Add(objectType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);


            var retVal = new List<int>();
            var objectTypes = response.GetArray<int>(0);

            // A null or empty array gives an empty list; otherwise the integers are copied in
            // reply order.
            if (objectTypes != null && objectTypes.Any())
            {
                retVal.AddRange(objectTypes);
            }

            return retVal;
        }

        /// <summary>
        /// itemValue is sent as an untyped object, and slot 0 is parsed as the id of the matching
        /// object.
        /// </summary>
        public Guid MesaObjectGetObjectByItemValue(int mesaObjectType, int itemType, object itemValue)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_MesaObjectGetObjectByItemValue", RequestType = RequestType.Get });

            request.Add(mesaObjectType);
            request.Add(itemType);
            request.Add(itemValue);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// isBulkType is the fourth positional argument; the existence flag comes from slot 0 and
        /// defaults to false.
        /// </summary>
        public bool Get_ItemExists(int objectType, int itemType, Guid objectId, bool isBulkType)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_ItemExists", RequestType = RequestType.Get });

            request.Add(objectType);
            request.Add(itemType);
            request.Add(objectId);
            request.Add(isBulkType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        public SchemaItemDropDownValues GetAllDropDownValues(int objectType)
        {
            // The server method named here differs from this wrapper's name. All drop-down values
            // for the object type come back as one object in slot 0, or as null through the `as`
            // cast.
            var request = GetRequest(new RequestMethod { MethodName = "Get_ItemValuesGet", RequestType = RequestType.Get });

            request.Add(objectType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response[0] as SchemaItemDropDownValues;
        }

        /// <summary>
        /// Slot 0 holds the object's data as XML and slot 1 the edit flag.
        /// </summary>
        public DataSet GetObjectData(Guid objectId, out bool canEdit)
        {
            canEdit = false;

            var request = GetRequest(new RequestMethod { MethodName = "Get_GetObjectData", RequestType = RequestType.Get });

            request.Add(objectId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            // canEdit is read even when no data came back, so a reply with a null slot 0 can still
            // report edit rights.
            canEdit = MesaUtilsBase.ParseBoolean(response[1], false);

            var retVal = new DataSet();

            // Without data, the caller gets an empty DataSet rather than null.
            if (response.Get(0) != null)
            {
                retVal = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Reads one page of lookup results. lookupId is sent first and then replaced by the id in
        /// slot 2, so the caller's variable ends up holding whatever id the server returned.
        /// rowCount is only written; its incoming value is never sent.
        /// </summary>
        public DataSet LookupGetObjectsOutlook(ref Guid lookupId, int objectType, int startRow, int pageSize, string search, bool bAsc, bool bGetLastRow, ref int rowCount)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_LookupGetObjectsOutlook", RequestType = RequestType.Get });

            request.Add(lookupId);
            request.Add(objectType);
            request.Add(startRow);
            request.Add(pageSize);
            request.Add(search);
            request.Add(bAsc);
            request.Add(bGetLastRow);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            var retVal = new DataSet();

            if (response.Get(0) != null)
            {
                retVal = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
            }

            // The count falls back to 0 when slot 1 does not parse; the slot order is data, count,
            // lookup id.
            rowCount = MesaUtilsBase.ParseInteger(response[1], 0);
            lookupId = MesaUtilsBase.ParseGuid(response[2]);

            return retVal;
        }

        /// <summary>
        /// relationString is passed through unchanged; nothing is read back beyond the
        /// HandleResponse check.
        /// </summary>
        public void MesaObjectSetMultipleRelationships(Guid parentObject, string relationString)
        {
            var request = GetRequest("Set_MesaObjectSetMultipleRelationships", RequestType.Set);

            request.Add(parentObject);
            request.Add(relationString);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public void AuditLogClearLog(DateTime maxDate)
        {
            var request = GetRequest("Set_AuditLogClearLog", RequestType.Set);

            request.Add(maxDate);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// Writes one value to an item on the objects named in objectIds; all five arguments are
        /// positional.
        /// </summary>
        public void SetFieldValues(string objectIds, int objectType, int parentFieldType, int itemType, object value)
        {
            var request = GetRequest("Set_SetFieldValues", RequestType.Set);

            request.Add(objectIds);
            request.Add(objectType);
            request.Add(parentFieldType);
            request.Add(itemType);
            // No value (DBNull, to clear the field) goes as null, which the server reads as DBNull.
            request.Add(value is DBNull ? null : value);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public void MesaObjectSetSubType(Guid mesaObjId, int subType)
        {
            var request = GetRequest("Set_MesaObjectSetSubType", RequestType.Set);

            request.Add(mesaObjId);
            request.Add(subType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public void MesaObjectRelate(Guid mesaObjId1, Guid mesaObjId2, bool relate)
        {
            var request = GetRequest("Set_MesaObjectRelate", RequestType.Set);

            request.Add(mesaObjId1);
            request.Add(mesaObjId2);
            request.Add(relate);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public void UsersCreateContacts()
        {
            var request = GetRequest("Set_UsersCreateContacts", RequestType.Set);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public void ObjectSetAs(int objectType, int itemType, Guid parentObjectID, Guid objectID)
        {
            var request = GetRequest("Set_ObjectSetAs", RequestType.Set);

            request.Add(objectType);
            request.Add(itemType);
            request.Add(parentObjectID);
            request.Add(objectID);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// Sent as a Set request; the reply's slot 0 is returned as a key-value pair, or null when
        /// it holds another type.
        /// </summary>
        public CBKeyValuePair CheckForPortalFolder(Guid objectId)
        {
            var request = GetRequest("Set_CheckForPortalFolder", RequestType.Set);

            request.Add(objectId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response.Get(0) as CBKeyValuePair;
        }

        public void SetPortalFileRevisionNumber(Guid objectId)
        {
            var request = GetRequest("Set_PortalFileRevisionNumber", RequestType.Set);

            request.Add(objectId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// The member array is returned as GetArray produced it, without the null-to-empty
        /// conversion the schema methods apply.
        /// </summary>
        public SecureChatMember[] FindOtherSecureChatMembers(Guid chatGuid, Guid senderGuid)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_FindOtherSecureChatMembers" });
            request.Add(chatGuid);
            request.Add(senderGuid);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response.GetArray<SecureChatMember>(0);
        }

        public void CreateSecureChatSMSNotification(Guid userId, Guid chatGuid, string textMessage, Guid senderId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Set_CreateSecureChatSMSNotification", RequestType = RequestType.Set });

            request.Add(userId);
            request.Add(chatGuid);
            request.Add(textMessage);
            request.Add(senderId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if slot 0 holds another type, unlike the
        /// `as` casts above; a null slot passes through as null.
        /// </summary>
        public SecureChatThreadInformation GetSecureThreadMessagesAndMembers(Guid chatGuid, Guid userId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureThreadMessagesAndMembers" });

            request.Add(chatGuid);
            request.Add(userId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return (SecureChatThreadInformation)response[0];
        }

        /// <summary>
        /// The muted state defaults to false when the slot is missing or unparsable.
        /// </summary>
        public bool GetSecureChatMuted(Guid userId, Guid chatGuid)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatMuted" });

            request.Add(userId);
            request.Add(chatGuid);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        public void SetSecureChatMuted(Guid userId, Guid chatGuid, bool chatMuted)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Set_SetSecureChatMuted", RequestType = RequestType.Set });

            request.Add(userId);
            request.Add(chatGuid);
            request.Add(chatMuted);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// utcDate is added before localDate, the reverse of the parameter order; the server
        /// receives them in the order added.
        /// </summary>
        public void SetSaveSecureChatWebMessage(Guid chatGuid, string text, string localDate, string utcDate, string url)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Crm_SendSecureChatMessage" });

            request.Add(chatGuid);
            request.Add(text);
            request.Add(utcDate);
            request.Add(localDate);
            request.Add(url);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// Builds a three-member thread on the server and returns the new thread's id from slot 0.
        /// </summary>
        public Guid SetCreateSecureChatThread(Guid currentUser, Guid currentObject, int objectType, Guid linkedObject, int linkedObjectType, string phoneNumber)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Crm_CreateSecureChatFromContact" });

            // Array slot 0 always gets the phone number, slot 1 the other party with an empty
            // number, and slot 2 the current user with member type 1.
            var members = new SecureChatMember[3];

            // For objectType 3, the current object becomes member 0 and carries the phone number.
            // For any other value, say 7, the linked object takes that place and the current
            // object moves to member 1.
            if (objectType == 3 || objectType == 4)//contacts and company
            {
                // Each member is stamped with its own UtcNow string in the current culture's
                // format, so the three stamps can differ slightly; every member starts with
                // Guid.Empty as its first argument.
                members[0] = new SecureChatMember(Guid.Empty, currentObject, objectType, DateTime.UtcNow.ToString(), phoneNumber, false, "");
                members[1] = new SecureChatMember(Guid.Empty, linkedObject, linkedObjectType, DateTime.UtcNow.ToString(), "", false, "");
            }
            else
            {
                members[0] = new SecureChatMember(Guid.Empty, linkedObject, linkedObjectType, DateTime.UtcNow.ToString(), phoneNumber, false, "");
                members[1] = new SecureChatMember(Guid.Empty, currentObject, objectType, DateTime.UtcNow.ToString(), "", false, "");
            }
            members[2] = new SecureChatMember(Guid.Empty, currentUser, 1, DateTime.UtcNow.ToString(), "", false, "");

            request.Add(members);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Sends src, dst, text and clientSite in that order as a Set request; nothing is read back
        /// beyond the HandleResponse check.
        /// </summary>
        public void CBDSPlivoSendMessage(string src, string dst, string text, string clientSite)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SendPlivoMessage" });

            request.Add(src);
            request.Add(dst);
            request.Add(text);
            request.Add(clientSite);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// Records an incoming message; totalAmount is carried as a string and passed through
        /// unparsed.
        /// </summary>
        public void CBDSPlivoReceiveMessage(string src, string dst, string text, string totalAmount, string messageUid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_ReceivePlivoMessage" });

            request.Add(src);
            request.Add(dst);
            request.Add(text);
            request.Add(totalAmount);
            request.Add(messageUid);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public void CBDSPlivoSendStatusUpdate(string messageUUID, string totalAmount)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_PlivoSendStatusUpdate" });

            request.Add(messageUUID);
            request.Add(totalAmount);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        /// <summary>
        /// Direct cast: a wrong type in slot 0 throws, and a null slot returns null.
        /// </summary>
        public SecureChatUsersandLinkedContacts GetUsersAndLinkedContacts(Guid chatGuid, Guid currentObject)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatUsersAndLinkedContacts" });

            request.Add(chatGuid);
            request.Add(currentObject);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return (SecureChatUsersandLinkedContacts)response[0];
        }

        public SecureChatPhoneNumberSelect[] GetPhoneNumbersByObject(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_PhoneNumbersByObject" });

            request.Add(objectId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response.GetArray<SecureChatPhoneNumberSelect>(0);
        }

        /// <summary>
        /// A fifth argument, the current UTC time as a culture-formatted string, is appended after
        /// the caller's values.
        /// </summary>
        public void AddMemberToSecureChat(Guid chatGuid, Guid memberId, int memberType, string phoneNumber)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Crm_AddObjectsToSecureChat" });

            request.Add(chatGuid);
            request.Add(memberId);
            request.Add(memberType);
            request.Add(phoneNumber);
            request.Add(DateTime.UtcNow.ToString());

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public SecureChatLinkedObjects GetSecureChatLinkedItems(Guid objectId, int objectType)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Get, MethodName = "Get_GetSecureChatLinkedItems" });

            request.Add(objectId);
            request.Add(objectType);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return (SecureChatLinkedObjects)response[0];
        }

        /// <summary>
        /// The success flag defaults to false, so an unreadable reply looks the same as a refused
        /// delete.
        /// </summary>
        public bool DeleteSecureChatThread(Guid chatGuid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_DeleteSecureChat" });

            request.Add(chatGuid);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        public bool UnlinkSecureChatThread(Guid chatGuid)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_UnlinkSecureChatFromPhone" });

            request.Add(chatGuid);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Returned without the null-to-empty conversion, like the other secure-chat arrays.
        /// </summary>
        public SecureChatMemberInformation[] GetSecureChatMemberList(Guid chatGuid)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatMemberList" });

            request.Add(chatGuid);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response.GetArray<SecureChatMemberInformation>(0);
        }

        /// <summary>
        /// false is returned both when the server declines and when slot 0 cannot be parsed.
        /// </summary>
        public bool AssignNumberToNewMember(Guid chatGuid, Guid memberId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_AssignNumberToNewMember" });

            request.Add(chatGuid);
            request.Add(memberId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        public void SecureChatRemoveMember(Guid chatGuid, Guid memberId)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SecureChatRemoveMember" });

            request.Add(chatGuid);
            request.Add(memberId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }
        public void SecureChatUpdatePhoneNumber(Guid chatGuid, Guid memberId, string phoneNumber)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_SecureChatUpdatePhoneNumber" });

            request.Add(chatGuid);
            request.Add(memberId);
            request.Add(phoneNumber);

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }

        public bool GetReportRunOnOpen(int reportId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetReportRunOnOpen" });

            request.Add(reportId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// ids.ToList() throws ArgumentNullException for a null array before the request is sent;
        /// the list, not the array, goes into the request.
        /// </summary>
        public bool CheckEntriesForEditPermission(Guid[] ids)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_CheckEntriesForEditPermission" });

            request.Add(ids.ToList());

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Same shape as CheckEntriesForEditPermission: one list argument, and one boolean from
        /// slot 0 that defaults to false.
        /// </summary>
        public bool CheckInvoicesHasPayment(Guid[] ids)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_CheckInvoicesHasPayment" });

            request.Add(ids.ToList());

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        public SecureChatDefinition GetSecureChatDefinitionFromId(Guid chatId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatDefinitionFromId" });

            request.Add(chatId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return (SecureChatDefinition)response[0];
        }

        /// <summary>
        /// Takes no arguments; the settings array is returned as GetArray produced it.
        /// </summary>
        public SecurePhoneNumberSettings[] GetPhoneNumbersForSettings()
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetPhoneNumbersForSettings" });

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return response.GetArray<SecurePhoneNumberSettings>(0);
        }

        /// <summary>
        /// Slot 0 is parsed into a Guid through MesaUtilsBase.ParseGuid.
        /// </summary>
        public Guid GetSecureChatMatter(Guid objectId)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_GetSecureChatMatter" });

            request.Add(objectId);

            CBAPIResponse response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// fromDate goes out as a string through a request named as a Get; the boolean result
        /// defaults to false.
        /// </summary>
        public bool UpdateAccountingSettingsCheckDate(string fromDate)
        {
            var request = GetRequest(new RequestMethod { MethodName = "Get_UpdateAccountingSettingsCheckDate" });
            request.Add(fromDate);

            var response = Request(request);

            HandleResponse(response);

            return MesaUtilsBase.ParseBoolean(response[0], false);
        }
        /// <summary>
        /// Converts the ids to a list as the other id-array methods do, so a null array throws
        /// before the call.
        /// </summary>
        public void MarkDuplicateRemindersRead(Guid[] reminderIds)
        {
            var request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Set_MarkDuplicateRemindersRead" });

            request.Add(reminderIds.ToList());

            CBAPIResponse response = Request(request);

            HandleResponse(response);
        }
    }
}
