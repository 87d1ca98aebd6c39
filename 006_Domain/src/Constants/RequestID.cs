/*
 * Declares request names as compile-time string constants, so callers can refer to each name by
 * its identifier instead of repeating the literal. Each value is exactly the text of its
 * identifier. The list runs in two alphabetical blocks, first the names beginning Get_ and then
 * those beginning Set_. C# copies const values into every assembly that uses them when that
 * assembly is compiled, so an edited value here reaches callers in other assemblies only after
 * those assemblies are rebuilt.
 */
namespace Domain
{
    /// <summary>
    /// Names of the web API methods that CBRestRequestManagerBase.ApprovalAndPrebill.cs calls;
    /// each name is the method's wire name.
    /// </summary>
    public static class RequestID
    {
        /// <summary>
        /// Every value in this class repeats its identifier character for character, so the string
        /// that is used and the name seen in code stay the same. Keep that pairing when adding an
        /// entry, and keep values distinct so that no two constants stand for the same request.
        /// </summary>
        public const string Get_BuildFieldId = "Get_BuildFieldId";
        public const string Get_CheckFeeArrangement = "Get_CheckFeeArrangement";
        public const string Get_CheckForOutsideApprovals = "Get_CheckForOutsideApprovals";
        public const string Get_CheckForPrebillSnapshot = "Get_CheckForPrebillSnapshot";
        public const string Get_CheckForUnapprovedEntries = "Get_CheckForUnapprovedEntries";
        public const string Get_CheckForUnapprovedTime = "Get_CheckForUnapprovedTime";
        public const string Get_CheckHasApprovalAction = "Get_CheckHasApprovalAction";
        public const string Get_CheckIfEntryIsFlatRate = "Get_CheckIfEntryIsFlatRate";
        public const string Get_CheckIfEntryIsOnPosted = "Get_CheckIfEntryIsOnPosted";
        public const string Get_CheckMatterTimeApproved = "Get_CheckMatterTimeApproved";
        /// <summary>
        /// Get_CheckPrebillForUnapprovedTime and Get_CheckForUnapprovedTime are separate constants
        /// with separate values, and nothing here links them, so calling code must choose the one
        /// it means.
        /// </summary>
        public const string Get_CheckPrebillForUnapprovedTime = "Get_CheckPrebillForUnapprovedTime";
        public const string Get_CheckPrebillTimeApproved = "Get_CheckPrebillTimeApproved";
        public const string Get_EmailAttachmentDownload = "Get_EmailAttachmentDownload";
        public const string Get_FileRead = "Get_FileRead";
        public const string Get_FindSecureChatIdSenderId = "Get_FindSecureChatIdSenderId";
        public const string Get_GetActiveFeeArrangement = "Get_GetActiveFeeArrangement";
        public const string Get_GetBillingEntryMatterId = "Get_GetBillingEntryMatterId";
        public const string Get_GetBillingEntryMatterName = "Get_GetBillingEntryMatterName";
        public const string Get_GetChatAvatar = "Get_GetChatAvatar";
        public const string Get_GetCurrentUserColor = "Get_GetCurrentUserColor";
        public const string Get_GetEmailSizeLimit = "Get_GetEmailSizeLimit";
        public const string Get_GetFeeArrangements = "Get_GetFeeArrangements";
        /// <summary>
        /// The value keeps the lowercase "and" exactly as it appears in the identifier. Renaming
        /// only the identifier leaves the string unchanged, and changing only the string gives
        /// callers a different name.
        /// </summary>
        public const string Get_GetMatterIdandName = "Get_GetMatterIdandName";
        public const string Get_GetNameGuidType = "Get_GetNameGuidType";
        public const string Get_GetNotificationSettings = "Get_GetNotificationSettings";
        public const string Get_GetObjectFindBulk = "Get_GetObjectFindBulk";
        public const string Get_GetObjectFindItems = "Get_GetObjectFindItems";
        public const string Get_GetObjectTypeName = "Get_GetObjectTypeName";
        public const string Get_GetPrebillApprovalInvoiceInfo = "Get_GetPrebillApprovalInvoiceInfo";
        public const string Get_GetPrebillModel = "Get_GetPrebillModel";
        public const string Get_GetPrebillSnapshotHistory = "Get_GetPrebillSnapshotHistory";
        public const string Get_GetResponsibleTypeName = "Get_GetResponsibleTypeName";
        public const string Get_GetSchemaObject = "Get_GetSchemaObject";
        public const string Get_GetSecureChatList = "Get_GetSecureChatList";
        public const string Get_GetTimeEntryResponsibleType = "Get_GetTimeEntryResponsibleType";
        public const string Get_GetUserNameFromId = "Get_GetUserNameFromId";
        public const string Get_GetUserSettings = "Get_GetUserSettings";
        public const string Get_IsValidSubType = "Get_IsValidSubType";
        public const string Get_ItemCtrlTypeGet = "Get_ItemCtrlTypeGet";
        public const string Get_ItemGet = "Get_ItemGet";
        public const string Get_ItemGetFromFieldId = "Get_ItemGetFromFieldId";
        public const string Get_ItemLabelGet = "Get_ItemLabelGet";
        public const string Get_ItemTypeByCtrlName = "Get_ItemTypeByCtrlName";
        public const string Get_MesaObjectGetCompleteObject = "Get_MesaObjectGetCompleteObject";
        public const string Get_ParseFieldId = "Get_ParseFieldId";
        public const string Get_ResetBillingEntryInvoiceId = "Get_ResetBillingEntryInvoiceId";
        public const string Get_SubTypeNameGet = "Get_SubTypeNameGet";
        /// <summary>
        /// This is the first entry of the Set_ block, which starts after the last Get_ entry and
        /// keeps its own alphabetical order. New Set_ names belong in their sorted place within
        /// this block, not among the Get_ names.
        /// </summary>
        public const string Set_ApprovePostedEntries = "Set_ApprovePostedEntries";
        public const string Set_DeleteFeeArrangement = "Set_DeleteFeeArrangement";
        public const string Set_PrebillFinalApproval = "Set_PrebillFinalApproval";
        public const string Set_RemoveAllocationsAndActivate = "Set_RemoveAllocationsAndActivate";
        public const string Set_ResetInvoicePosition = "Set_ResetInvoicePosition";
        public const string Set_RunFlatFeeAllocations = "Set_RunFlatFeeAllocations";
        public const string Set_SaveFeeArrangement = "Set_SaveFeeArrangement";
        public const string Set_SavePrebillModel = "Set_SavePrebillModel";
        public const string Set_SetBillingEntryInactive = "Set_SetBillingEntryInactive";
        public const string Set_SetCloseNotificationTime = "Set_SetCloseNotificationTime";
        public const string Set_SetEntryPosition = "Set_SetEntryPosition";
        public const string Set_SetNotifSound = "Set_SetNotifSound";
        public const string Set_StoreSMSInSecureChatMessages = "Set_StoreSMSInSecureChatMessages";
        public const string Set_UpdateApprovedStatus = "Set_UpdateApprovedStatus";
        public const string Set_UpdateBillingEntryActual = "Set_UpdateBillingEntryActual";
        public const string Set_UpdateBillingEntryBillable = "Set_UpdateBillingEntryBillable";
        public const string Set_UpdateBillingEntryCredit = "Set_UpdateBillingEntryCredit";
        public const string Set_UpdateBillingEntryDescription = "Set_UpdateBillingEntryDescription";
        public const string Set_UpdateBillingEntryRate = "Set_UpdateBillingEntryRate";
        public const string Set_UpdateHasApprovalAction = "Set_UpdateHasApprovalAction";
        public const string Set_UpdateMultipleApprovedStatus = "Set_UpdateMultipleApprovedStatus";
        /// <summary>
        /// The constants are public and static, so any code that references Domain can use them
        /// without an instance, and adding an entry here changes no existing value.
        /// </summary>
        public const string Set_UpdatePrebillModel = "Set_UpdatePrebillModel";
    }
}
