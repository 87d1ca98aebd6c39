/*
 * Declares the RequestParms_ enums, one per Run or Set operation, each naming integer positions
 * and ending in a Count member. Most start at 0 and count up, so Count equals the number of named
 * members. Some pin their values instead: the batch mail-merge and refresh-reminder enums begin at
 * 2, and a few set Count above their last member, leaving trailing positions unnamed. The types
 * hold no behaviour; their values change only when members are reordered, inserted or renumbered.
 */
namespace Torlaro.RequestResponseParameters
{
    /// <summary>
    /// Count is pinned at 1 with no named member.
    /// </summary>
    public enum RequestParms_Run_PauseBatchService
    {
        Count = 1
    };


    /// <summary>
    /// Destination is pinned at 2, so positions 0 and 1 have no name. The remaining members run
    /// from 3 to 9, and Count follows by default as 10, which includes the two unnamed positions.
    /// </summary>
    public enum RequestParms_Run_RunBatchMailMerge
    {
        Destination  = 2,
        TemplateId   = 3,
        ResultsId    = 4,
        Subject      = 5,
        SenderAddress= 6,
        SenderName   = 7,
        RecipientNameField = 8,
        RecipientAddressField = 9,
        Count
    };


    /// <summary>
    /// Also starts at 2: Destination 2, Template 3, ResultsId 4, and Count 5.
    /// </summary>
    public enum RequestParms_Run_RunBatchMailMergeFile
    {
        Destination  = 2,
        Template  = 3,
        ResultsId = 4,
        Count
    };


    /// <summary>
    /// Starts at 2 like RequestParms_Run_RunBatchMailMerge but inserts Attachments at 5. Subject is
    /// therefore 6 here against 5 there, every later member sits one higher, and Count is 11.
    /// </summary>
    public enum RequestParms_Run_RunBatchRefreshReminders
    {
        Destination = 2,
        TemplateId = 3,
        ResultsId = 4,
        Attachments = 5,
        Subject = 6,
        SenderAddress = 7,
        SenderName = 8,
        RecipientNameField = 9,
        RecipientAddressField = 10,
        Count
    };


    /// <summary>
    /// The explicit values 0 through 7 match what the defaults would give, so Count is 8. Unlike
    /// the batch enums above, this layout names position 0.
    /// </summary>
    public enum RequestParms_Run_SendEmailMessage
    {
        Subject = 0,
        Body = 1,
        SenderName = 2,
        SenderAddress = 3,
        Recipients  = 4,
		Attachments = 5,
        RelateAction = 6,
        ObjectsToRelate = 7,
		Count
    };


    public enum RequestParms_Run_SetBatchState
    {
        ServerBatchID,
        State,
        Count
    };



    /// <summary>
    /// Count is the only member, so its value is 0.
    /// </summary>
    public enum RequestParms_Run_TerminateAllBatches
    {
        Count
    };


    public enum RequestParms_Run_TerminateBatch
    {
        ServerBatchID,
        Count
    };


    /// <summary>
    /// Count alone, with value 0.
    /// </summary>
    public enum RequestParms_SetPrimaryView
    {
        Count
    };


    public enum RequestParms_Set_ActivityComplete
    {
        ObjectId,
        TrueFalse,
        Count
    };


    public enum RequestParms_Set_ActivityRemindersSetInactive
    {
        ObjectList,
        RelatedType,
        TurnOffForAll,
        Count
    };


    public enum RequestParms_Set_ActvitiesRemindersInsertUpdate
    {
        AllowDuplicateSets,
        ActivityDataSets,
        UseUserDateTime,
        Count
    };


    public enum RequestParms_Set_BatchDelete
    {
        ObjectType,
        ResultsID,
        IsAllSelected,
        Count
    };


    /// <summary>
    /// UserId is 0, EncryptedOldPassword 1, EncryptedNewPassword 2, ValidateOldPassword 3, and
    /// Count 4.
    /// </summary>
    public enum RequestParms_Set_ChangePassword
    {
        UserId,
        EncryptedOldPassword,
        EncryptedNewPassword,
        ValidateOldPassword,
        Count
    };


    public enum RequestParms_Set_ChangeUserName
    {
        UserId,
        UserName,
        Count
    };


    public enum RequestParms_Set_ClearAllUserObjectRights
    {
        BusRole,
        Count
    };


    public enum RequestParms_Set_ClearLookup
    {
        Lookup,
        Count
    };


    public enum RequestParms_Set_CreateAttachmentRecord
    {
        MesaFile,
        Count
    };


    public enum RequestParms_Set_DeleteIfUnrelated
    {
        ObjectType,
        ObjectId,
        Count
    };


    public enum RequestParms_Set_EntityCreatePlaceholder
    {
        NewObjectType,
        NewObjectID,
        RelateToID,
        Count
    };


    public enum RequestParms_Set_EntityDeleteRows
    {
        ObjectType,
        ObjectIdentifiers,
        Count
    };


    public enum RequestParms_Set_ExecuteCustomAction
    {
        ObjectId,
        ObjectType,
        ActionId,
        Count
    };

    public enum RequestParms_Set_FloatActivities
    {
        UserDate,
        ConvertedDate,
        Count
    };


    public enum RequestParms_Set_ImportCommit
    {
        ImportFileId,
        MappingObject,
        ImportId,
        Count
    };


    public enum RequestParms_Set_ImportPrepare
    {
        ImportFileId,
        MappingObject,
        DatabaseName,
        Count
    };


    public enum RequestParms_Set_ItemAddUpdate
    {
        ItemType,
        ItemValue,
        ObjectId,
        ObjectType,
        Count
    };


    public enum RequestParms_Set_MergeObjects
    {
        ObjectList,
        MergeTable,
        SecuritySettings,
        MergeBoolean,
        Count
    };


    public enum RequestParms_Set_MesaImportUpload
    {
        MesaFile,
        ImportType,
        Count
    };


    public enum RequestParms_Set_MesaObjectCreateAndRelate
    {
        ObjectData,
        RelatesToObjectId,
        Count
    };


    public enum RequestParms_Set_MesaObjectDelete
    {
        ObjectId,
        Count
    };


    public enum RequestParms_Set_MesaObjectDeleteMultiple
    {
        ObjectList,
        Count
    }

    /// <summary>
    /// ObjectDataSet is 0 through RoleId at 4, so Count is 5.
    /// </summary>
    public enum RequestParms_Set_MesaObjectInsertUpdate
    {
        ObjectDataSet,
        SecuritySet,
        CreatePlaceholder,
        UseUserDateTime,
        RoleId,
        Count
    };


    /// <summary>
    /// The six members take 0 through 5, but Count is pinned at 7, so position 6 is counted without
    /// a name. A member added before Count would take 6 and leave Count at 7.
    /// </summary>
    public enum RequestParms_Set_MesaObjectInsertUpdateThenRelate
    {
        ObjectDataSet,
        SecurityDataSet,
        CreatePlaceholder,
        UseUserDateTime,
        RelateTable,
        AllowDuplicateItems,
        Count = 7
    };


    /// <summary>
    /// ObjectDataSet is 0, SecurityDataSet 1, Date1 to Date4 take 2 through 5, and
    /// CreatePlaceholder 6. Count is pinned at 8, which leaves position 7 unnamed.
    /// CreatePlaceholder sits at 6 here but at 2 in the ThenRelate enum above.
    /// </summary>
    public enum RequestParms_Set_MesaObjectInsertUpdateWithDates
    {
        ObjectDataSet,
        SecurityDataSet,
        Date1,
        Date2,
        Date3,
        Date4,
        CreatePlaceholder,
        Count = 8
    };

    public enum RequestParms_Set_MesaObjectRelate
    {
        ObjectOneId,
        ObjectTwoId,
        CheckRelationship,
        Count
    };

    /// <summary>
    /// Mirrors RequestParms_Set_MesaObjectRelate with lists in place of ids: ListOne 0, ListTwo 1,
    /// CheckRelationship 2, and Count 3.
    /// </summary>
    public enum RequestParms_Set_MesaObjectRelateManyToMany
    {
        ListOne,
        ListTwo,
        CheckRelationship,
        Count
    }

    public enum RequestParms_Set_MesaObjectSave
    {
        ObjectDataSet,
        Count
    };


    public enum RequestParms_Set_MesaObjectSetCreatedTime
    {
        ObjectId,
        NewDateTime,
        Count
    };


    public enum RequestParms_Set_MesaObjectSetInactive
    {
        ObjectId,
        IsInactive,
        Count
    };


    public enum RequestParms_Set_MesaObjectSetModifiedTime
    {
        ObjectId,
        NewDateTime,
        Count
    };

    public enum RequestParms_Set_MesaObjectSetMultipleInactive
    {
        ObjectList,
        IsInactive,
        Count
    };


    public enum RequestParms_Set_MesaObjectSetMultipleRelationships
    {
        ObjectList,
        RelatedList,
        Count
    };


    public enum RequestParms_Set_MesaObjectSetName
    {
        ObjectId,
        NewName,
        Count
    };


    public enum RequestParms_Set_MesaObjectSetSubType
    {
        ObjectId,
        NewSubType,
        Count
    };


    public enum RequestParms_Set_MesaObjectSetSubTypeMultiple
    {
        ObjectList,
        SubType,
        Count
    };


    public enum RequestParms_Set_MesaObjectUnrelateFromType
    {
        ObjectID,
        RelatedType,
        AllInstances,
        Count
    };


    public enum RequestParms_Set_MesaSchemaSaveSchemaChanges
    {
        ChangesDataSet,
        Count
    };


    public enum RequestParms_Set_ObjectSetAs
    {
        ObjectType,
        ItemType,
        ParentObjectID,
        ObjectID,
        Count
    };

	public enum RequestParms_Set_ReplaceItem
	{
		 OldValue,
		NewValue,
		Count
	};


    public enum RequestParms_Set_SaveAppRegistry
    {
        RegistryDataTable,
        Count
    };


    public enum RequestParms_Set_SaveCustomPlugIn
    {
        CustomPlugInDataSet,
        FileHash,
        Creating,
        TempFilePath,
        ClientFileName,
        Count
    };

    /// <summary>
    /// SettingArray is 0 and Count is pinned at 2, so position 1 is counted but unnamed.
    /// </summary>
    public enum RequestParms_Set_SaveUserSettings
    {
        SettingArray,
        Count = 2
    };


    public enum RequestParms_Set_SetCustomActionInformation
    {
        ChangesDataTable,
        Count
    };


    public enum RequestParms_Set_SetDefaultValues
    {
        UserId,
        ChangesDataSet,
        Count
    };


    public enum RequestParms_Set_SetSecurityForUser
    {
        UserId,
        OwnerId,
        AccessLevel,
        SecurityTable,
        Count
    };


    public enum RequestParms_Set_SetSecurityForUserByType
    {
        UserId,
        ChangesDataSet,
        Count
    };


    public enum RequestParms_Set_SetSecurityOnObject
    {
        ObjectList,
        OwnerId,
        AccessLevel,
        ChangesDataTable,
        Count
    };


    /// <summary>
    /// SettingsKey is 0, Value 1, Parm1 2, Parm2 3, and Count 4.
    /// </summary>
    public enum RequestParms_Set_SetServerSetting
    {
        SettingsKey,
        Value,
        Parm1,
        Parm2,
        Count
    };


    public enum RequestParms_Set_SetUserAsAdmin
    {
        UserId,
        AdminStatus,
        Count
    };


    public enum RequestParms_Set_SetUserPermissions
    {
        UserId,
        PermissionsXml,
        Count
    };


    public enum RequestParms_Set_ShowInactiveObjects
    {
        ShowInactive,
        Count
    };


    /// <summary>
    /// SecurityTable is 0 and Count is pinned at 2, leaving position 1 unnamed.
    /// </summary>
    public enum RequestParms_Set_UpdateUserObjectRights
    {
        SecurityTable,
        Count = 2
    };


    public enum RequestParms_Set_UserRenameGroup
    {
        GroupId,
        NewGroupName,
        Count
    };


    /// <summary>
    /// Count alone, with value 0.
    /// </summary>
    public enum RequestParms_Set_UsersCreateContacts
    {
        Count
    };


    /// <summary>
    /// ContactId is 0 through OverrideSecurity at 4, so Count is 5.
    /// </summary>
    public enum RequestParms_Set_UsersCreateNew
    {
        ContactId,
        UserName,
        FullName,
        OtherKey,
        OverrideSecurity,
        Count
    };


    public enum RequestParms_Set_UsersCreateNewGroup
    {
        GroupName,
        Count
    };


    public enum RequestParms_Set_UsersDelete
    {
        UserId,
        DeleteContact,
        Count
    };


    public enum RequestParms_Set_UsersSetContact
    {
        UserId,
        ContactId,
        Count
    };


    public enum RequestParms_Set_UsersSetMultipleGroups
    {
        UserList,
        GroupList,
        Add,
        Count
    };


    /// <summary>
    /// UserId is 0, UserFullName 1, UserDescription 2, and Count 3.
    /// </summary>
    public enum RequestParms_Set_UsersUpdateDescription
    {
        UserId,
        UserFullName,
        UserDescription,
        Count
    };
}
