using System;
using System.Web;
using System.Linq;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.Practices.EnterpriseLibrary.Logging;



namespace MesaUtilities
{
    #region Constants, Enums, Delegates

    public enum ReminderRefreshType { None, GeneralRefresh, Add, Update, UpdateRecurring }

    //---- result list processing
    public enum ResultActions { Replace, Append, Narrow }

    public enum PreviewFormat { SimpleCommasCRLFNoLabels, SmallLabelPreceding, FullLabelPreceding, SmallHtmlLabels, FullHtmlLabels }

    //---- columns in the visibility list table after data returned by the COND_VISIBILITY function
    public enum VisibilityListField { Id, Type, Name, CreateRights, DeleteRights, EditRights, RelateRights, ViewRights }

    //---- columns in the sys_object_relationship_set table
    public enum SysObjectRelationshipSetField { Id, ParentType, ChildType, ValueSetId, ValueOptions }

    //---- columns in the sys_object_relationship_value table
    public enum SysObjectRelationshipValueField { Id, ValueSetId, Description, DataValue, MatchingValueId } // for ValueSetId use SysObjectRelationshipSetField.Id


    //---- these fields are columns in the related picklist for all relationships
    // they are generated in ObjectRelationship.BuildRelatedList -> cfntionslib.GetRelatedTypeIDs and GetRelatedIDs
    // these values are used especially in appdatafromdataset for sorting purposes and need to stay in this order
    public enum RelatedObjectPreviewField
    {
        Type,               // this is the subtype category, e.g, Account, Person, Task
        Val,                // this is the string returned from IdUtil preview preview() func and is dependent on workspace config
        PreviewOrder,       // ordinal value of column and row to indicate preview order
        QuickPreview        // TRUE if this is the default preview column
    }

    public enum RelatedObjectAction
    {
        Add,                // add relationship
        Delete,             // delete object and the relationship
        Unrelate,           // remove relatioship and not delete the object
        Modify,             // relationship value was edited on the relationship node pane
        Open,
        ShowProperties
    }
    
    public enum SettingsType { MesaConfiguration, EmailExcludeList, MesaTraySettings, MesaCalendarSettings, MesaTaskListSettings, ActivityLocationMru, FindMru, MesaMruList, MailServerSettings, CustomFinds, SecuritySettings, EmailAlertSenderName, EmailAlertSenderEmail, EmailAlertTemplate, EmailAlertSubject, FormDesignerCacheEnabled, UserSettings }

    //---- emailing
    public delegate void ShowErrorMsgCallback(string err);

    public enum ReviewListAction { UpdatedProductLineItemsTotals, SetRelatedUiReadOnly, RelatedChanged, ShowRelatedObjectsTab, HideRelatedObjectsTab }

    public enum MesaWorkType
    {
        Added, Open, Close, Deleted, Reset, Save, Related, Unrelated, RelateToCurrentObject,
        AfterObjectSaved, Modified, Updated, UserOptionsChanged, ReviewListToPlugin, ListRelatedObjects,
        ScheduleActivity, ReloadHistory, RemoveObject, PackResults, BeforeOpenObject, OpenObject, ShowObjectProperties,
        ActivityCompleted, ActivityReOpened, AfterOpenObject, ChangePassword, SecurityChanged,
        BeforeRefresh, Refresh, DataViewChanged, QuickFieldsChanged, QueryBuilderRun, ShowInTreeView,
        ExpandCollapsePanel, MenuCommand, ShowObject, UpdateMoreInfo, ObjectTypeAdded, CalendarChanged, Disconnected,
        TaskListBatchDelete, ViewEnter,
        NotifyOfValueChange, ReLoadFromObject, LoadingFormDataDone, SaveCurrentMesaObject, PossibleRelationFound,
        OpenGuidId, OpenMesaObject, NewMesaObjectDetail, BroadCastCurrentObject, ActivityFilterApply, OpenObjectType, Report
    }

    //---- SysSubTypeField comes from ServerSideSchema.SysSubtypeField          
    public enum SysSubTypeField { ObjectType, SubType, Label, ParentSubType }

    //---- ObjectList table result from GetNextResults()
    public enum ObjectListColumns { Id, Type, NameVal, Created, Modified, Ownerid, Access, Priority, SubType, Inactive, Count }
    /// <summary>
    /// Slim column order keeps Id, Type and NameVal at the same ordinals as ObjectListColumns, so
    /// those three indexes read the same in either layout.
    /// </summary>
    public enum ObjectListColumnsSlim { Id, Type, NameVal, SubType, Inactive, Count }
    /// <summary>
    /// Same order as ObjectListColumns with OwnerName placed before Count; Count is the column
    /// count, here 11.
    /// </summary>
    public enum ObjectListColumnsWithOwner { Id, Type, NameVal, Created, Modified, Ownerid, Access, Priority, SubType, Inactive, OwnerName, Count}

    /// <summary>
    /// Originator is 1, so Timekeeper is 2 and no member has the value 0, which is the default of a
    /// new variable.
    /// </summary>
    public enum TimekeeperGroup { Originator = 1, Timekeeper }
    public enum TimekeeperType { Exception, Partners, Associates }

    /// <summary>
    /// Numbering starts at 7, so ScheduleBy is 8, ScheduledFor 9 and AlsoRemind 10; inserting a
    /// member shifts the later ones.
    /// </summary>
    public enum MesaObjectRelationships { ScheduledWith = 7, ScheduleBy, ScheduledFor, AlsoRemind }

    /// <summary>
    /// Values are distinct bits and can be combined, e.g. Owner | Creator gives 6.
    /// </summary>
    [Flags]
    public enum QuickListOptions { AllItems = 1, Owner = 2, Creator = 4, IncludeNoSearchObjects = 8 }  // bitflags
    public enum SelectUserMode { AllUsers = 0, CurrentUser, SelectUsersNow }

    /// <summary>
    /// Save is 0 because Invalid takes -1, so an unset SaveType means Save, not Invalid.
    /// </summary>
    public enum SaveType { Invalid = -1, Save, SaveAs, EditProperties, SaveAppend }
    /// <summary>
    /// Id starts at 0 because Invalid is -1, so ColumnCount equals 10, the number of property
    /// columns.
    /// </summary>
    public enum MesaObjectPropertyField { Invalid = -1, Id, Type, Name, Subtype, Created, Modified, OwnerId, Access, Priority, Inactive, ColumnCount }

    /// <summary>
    /// Invalid takes 0, which is the default value, so an unset usage reads as Invalid.
    /// </summary>
    public enum TemplateUsage { Invalid = 0, Naming, Alert, PreviewSmall, PreviewLong }
    public enum TextPlacement { Invalid = -1, Prepend, Replace, Append }

    /// <summary>
    /// Invalid is 0, the default, so an unset mode reads as Invalid, not Preferred.
    /// </summary>
    public enum TransportMode { Invalid, Preferred, Local, RemoteTcp, RemoteWebService, RemoteHttp, RemoteHttpErrorSink }
    /// <summary>
    /// This type shares its name with System.Threading.ThreadState; a file that imports both
    /// namespaces has to qualify the name.
    /// </summary>
    public enum ThreadState { Ready, Running, Cancel, Error }

    /// <summary>
    /// Combined values are stored in DeliveryDevice, e.g. popup and email together give 3; any new
    /// member needs the next unused bit, 4.
    /// </summary>
    [Flags]
    public enum NotificationDevice { PopupReminder = 1, Email = 2 } //---- bitfield values for DeliveryDevice in reminders
    #endregion
}
