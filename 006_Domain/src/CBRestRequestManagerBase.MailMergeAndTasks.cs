/*
 * Exposes entity updates, mail-merge templates, tasks and Kanban boards, matter metrics, settings,
 * invoicing, formula calculation and utility jobs as named request calls, each method a thin
 * wrapper over the class's shared request plumbing. Every method follows the same path. GetRequest
 * builds a CBAPIRequest from a method name and request type, given as a RequestMethod object, a
 * name plus type, or a name alone. Add then appends arguments in order, Request sends the request,
 * and HandleResponse inspects the reply before any result is read by index. None of the methods
 * keep state of their own, so multi-step flows such as chunked template transfer, paging or status
 * polling depend on the caller passing back identifiers from earlier calls.
 */
using MesaUtilities;
using Stripe;
using System;
using System.Collections.Generic;
using System.Linq;
using static MesaUtilities.MesaUtilsBase;

namespace Domain
{
	public partial class CBRestRequestManagerBase : ICBRequestManager
	{
		public void UpdateEntity(Guid entityId, int entityType, CBKeyValuePairCollection fieldValues)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_UpdateEntity", RequestType = RequestType.Set });
			// The order of the Add calls sets each argument's position in the request, so
			// reordering them changes what the named method receives at each position.
			request.Add(entityId);
			request.Add(entityType);
			request.Add(fieldValues);

			// HandleResponse runs before any result is read, a step that every method in this file
			// repeats.
			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Sends T's assembly-qualified type name ahead of the int id, so the generic argument is
		/// what tells the request which kind of entity the id belongs to. Uses the GetRequest
		/// overload that takes the name and request type directly.
		/// </summary>
		public void DeleteEntityById<T>(int entityId) where T : class, MesaUtilities.EntityFramework.IEntityObject
		{
			CBAPIRequest request = GetRequest("Set_DeleteEntityById", RequestType.Set);
			request.Add(typeof(T).AssemblyQualifiedName);
			request.Add(entityId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public string PlaceCall(string toPhoneNumber)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_ConnectPhone", RequestType = RequestType.Set });
			request.Add(toPhoneNumber);
			CBAPIResponse response = Request(request);
			HandleResponse(response);
			// A direct cast rather than `as`: a null result passes through as null, but a
			// non-string value throws InvalidCastException here instead of becoming null.
			return (string)response[0];
		}

		public void MailMergeGetObjectTypesAndSections(out CBTabBarOption[] objectTypes, out string[] sections)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_GetObjectTypesAndSections" });

			CBAPIResponse response = Request(request);
			HandleResponse(response);
			// Both out arrays come from one reply, the object types from position 0 and the
			// section names from position 1.
			objectTypes = response.GetArray<CBTabBarOption>(0);
			sections = response.GetArray<string>(1);
		}

		public MailMergeTemplate[] MailMergeGetWordTemplateList(int objectType, bool hidePublicTemplates)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MailMergeGetWordTemplateList" });

			request.Add(objectType);
			request.Add(hidePublicTemplates);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<MailMergeTemplate>(0);
		}

		public MailMergeTemplate[] MailMergeGetTemplateRevisions(int templateId, bool includeBaseTemplate)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MailMergeGetTemplateRevisions" });

			request.Add(templateId);
			request.Add(includeBaseTemplate);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<MailMergeTemplate>(0);
		}

		public MailMergeTemplate MailMergeGetTemplateInfo(int templateId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MailMergeGetTemplateInfo" });
			request.Add(templateId);
			CBAPIResponse response = Request(request);
			HandleResponse(response);

			// `as` yields null when the value at position 0 is null or not a MailMergeTemplate, so
			// callers should check the result.
			return response.Get(0) as MailMergeTemplate;
		}

		public MergeTemplateInfo GetMailMergeTemplate(int templateId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MailMergeGetTemplate" });
			request.Add(templateId);
			CBAPIResponse response = Request(request);
			HandleResponse(response);
			return response.Get(0) as MergeTemplateInfo;
		}

		public int MailMergeAddUpdateTemplate(MailMergeTemplate template)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_MailMergeAddUpdateTemplate", RequestType = RequestType.Set });
			request.Add(template);
			CBAPIResponse response = Request(request);
			HandleResponse(response);

			// The value at position 0 is converted with ParseInteger, which is given -1 as its
			// second argument; callers comparing the result against -1 depend on that value.
			return ParseInteger(response.Get(0), -1);
		}

		public void SetMailMergeTemplateObjectType(int templateId, int objectType)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_SetMailMergeTemplateObjectType", RequestType = RequestType.Set });
			request.Add(templateId);
			request.Add(objectType);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public void MailMergeDeleteTemplate(int templateId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_MailMergeDeleteWordTemplate", RequestType = RequestType.Set });
			request.Add(templateId);
			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Reads a byte window of the template: offset selects where it starts and size how much to
		/// take, so a large template can be fetched in pieces, for example offset 0 with size 1000,
		/// then offset 1000 with size 1000. The bytes arrive wrapped in a MesaFile, or null if
		/// position 0 holds something else.
		/// </summary>
		public MesaFile GetMergeTemplateData(int templateId, long offset, long size)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MergeTemplateData" });
			request.Add(templateId);
			request.Add(offset);
			request.Add(size);
			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.Get(0) as MesaFile;
		}

		/// <summary>
		/// Counterpart for writing: the raw bytes are wrapped in a MesaFile marked SaveOnServer
		/// false and IsPrivate true, and the append flag is added after it as the third argument.
		/// </summary>
		public void SetMergeTemplateData(int templateId, byte[] bytes, bool append)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_MergeTemplateData", RequestType = RequestType.Set });

			request.Add(templateId);
			request.Add(new MesaFile()
			{
				FileContents_Bytes = bytes,
				SaveOnServer = false,
				IsPrivate = true,
			});
			request.Add(append);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Both merge methods send objectId then templateId as a Run request. This one returns a
		/// CBFileInfo from position 0, while MergeAndLinkWordDocument returns only a Guid parsed
		/// from position 0.
		/// </summary>
		public CBFileInfo MergeWordDocument(Guid objectId, int templateId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Run_MergeWordDocument", RequestType = RequestType.Run });

			request.Add(objectId);
			request.Add(templateId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as CBFileInfo;
		}

		public Guid MergeAndLinkWordDocument(Guid objectId, int templateId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Run_MergeAndLinkWordDocument", RequestType = RequestType.Run });

			request.Add(objectId);
			request.Add(templateId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return ParseGuid(response[0]);
		}

		/// <summary>
		/// Takes the same filters as MailMergeGetWordTemplateList plus a section name, such as
		/// those returned by EMailMergeGetTemplateSections for an object type.
		/// </summary>
		public MergeTemplateInfo[] EMailMergeGetTemplatesList(int objectType, bool hidePublicTemplates, string section)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MailMergeTemplateListBySection" });

			request.Add(objectType);
			request.Add(hidePublicTemplates);
			request.Add(section);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<MergeTemplateInfo>(0);
		}

		public MergeTemplateInfo GetMailMergeBasic(Guid objectId, int templateId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod
			{
				MethodName = "Get_MailMergeBasic"
			});

			request.Add(objectId);
			request.Add(templateId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as MergeTemplateInfo;
		}

		public string[] EMailMergeGetTemplateSections(int objectType)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Get_MailMergeGetTemplateSectionsArray" });

			request.Add(objectType);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<string>(0);
		}

		/// <summary>
		/// Uses RequestType.Run, unlike the Get-prefixed readers. The ActivityFilterResult comes
		/// back at position 0, or null if that value is of another type.
		/// </summary>
		public ActivityFilterResult FilterTaskList(ActivityFilter filter)
		{			
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Crm_FilterTaskList", RequestType = RequestType.Run });

			request.Add(filter);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as ActivityFilterResult;
		}

		/// <summary>
		/// A null activityIds, the default, is added to the request as-is rather than being
		/// replaced with an empty array.
		/// </summary>
		public ActivityAssignment[] GetActivityAssignments(string[] activityIds = null)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetActivityAssignments" });

			request.Add(activityIds);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<ActivityAssignment>(0);
		}

		public Tuple<ActivityTask, bool> GetTask(string activityId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetTask" });

			request.Add(activityId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			// Pairs the task from position 0 with a flag from position 1. ParseBoolean gets true
			// as its second argument here, whereas GetFormulaLatestMessages passes false for its
			// completion flag.
			return Tuple.Create(response[0] as ActivityTask, ParseBoolean(response[1], true));
		}

		/// <summary>
		/// Reads one slice of the result set named by resultsId. Walking the whole set means
		/// advancing startIndex by pageSize between calls, for example 0, 50, 100 for a pageSize of
		/// 50. lookupField defaults to -1 and is always sent, even when the caller omits it.
		/// </summary>
		public ActivityTaskPage GetTaskListPage(Guid resultsId, int startIndex, int pageSize, int lookupField = -1)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetTaskListPage" });

			request.Add(resultsId);
			request.Add(startIndex);
			request.Add(pageSize);
			request.Add(lookupField);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as ActivityTaskPage;
		}

		/// <summary>
		/// Takes the same paging arguments as GetTaskListPage, without the lookup field, and
		/// returns the same ActivityTaskPage type.
		/// </summary>
		public ActivityTaskPage GetTaskframePage(Guid resultsId, int startIndex, int pageSize)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetTaskframePage" });

			request.Add(resultsId);
			request.Add(startIndex);
			request.Add(pageSize);

			CBAPIResponse response = Request(request);
			HandleResponse(response);			

			return response[0] as ActivityTaskPage;
		}

		public KanbanBoardModel[] GetKanbanBoards(bool excludeReadOnly)
		{
			// excludeReadOnly is the only argument; the boards come back as one array at position
			// 0.
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetKanbanBoards" });

			request.Add(excludeReadOnly);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<KanbanBoardModel>(0);
		}

		public KanbanBoardModel LoadKanbanBoard(Guid boardId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_LoadKanbanBoard" });

			request.Add(boardId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as KanbanBoardModel;
		}

		/// <summary>
		/// Sends the whole board model in one request, while LoadKanbanBoard and DeleteKanbanBoard
		/// identify a board by its Guid alone.
		/// </summary>
		public void SaveKanbanBoard(KanbanBoardModel board)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_SaveKanbanBoard", RequestType = RequestType.Set });

			request.Add(board);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public void DeleteKanbanBoard(Guid boardId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_DeleteKanbanBoard", RequestType = RequestType.Set });

			request.Add(boardId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public KanbanUserModel[] GetTaskframeUsers(Guid boardId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetTaskframeUsers" });

			request.Add(boardId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<KanbanUserModel>(0);
		}

		public CBKeyValuePair[] GetKanbanTaskLists(Guid boardId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetKanbanTaskLists" });

			request.Add(boardId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);

			return response.GetArray<CBKeyValuePair>(0);
		}

		/// <summary>
		/// The lists array is added before boardId; SetKanbanBoardUsers keeps the same
		/// array-then-board order.
		/// </summary>
		public void SetKanbanTaskLists(CBKeyValuePair[] lists, Guid boardId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { RequestType = RequestType.Set, MethodName = "Crm_SetKanbanTaskLists" });

			request.Add(lists);
			request.Add(boardId);

			CBAPIResponse response = Request(request);

			HandleResponse(response);
		}

		public void SetKanbanBoardUsers(KanbanUserModel[] users, Guid boardId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_SetKanbanBoardUsers", RequestType = RequestType.Set });

			request.Add(users);
			request.Add(boardId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Targets one task by Guid, with a destination list and a position index within it.
		/// AddKanbanTasksToList instead works on a result set, which it identifies by a string
		/// rather than a Guid.
		/// </summary>
		public void MoveKanbanTask(Guid activityId, Guid toListId, int toListPosition)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_MoveKanbanTask", RequestType = RequestType.Set });

			request.Add(activityId);
			request.Add(toListId);
			request.Add(toListPosition);
			
			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public void AddKanbanTasksToList(string resultsId, Guid toListId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_AddKanbanTasksToList", RequestType = RequestType.Set });

			request.Add(resultsId);
			request.Add(toListId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// The List&lt;Guid&gt; is added as one value rather than one Add per id.
		/// </summary>
		public void SetListForKanbanTasks(List<Guid> activityIds, Guid listId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_SetListForKanbanTasks", RequestType = RequestType.Set });

			request.Add(activityIds);
			request.Add(listId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Identifies the list by its old name rather than by a list Guid, and no board id is sent.
		/// </summary>
		public void ChangeKanbanListName(string oldName, string newName)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_ChangeKanbanListName", RequestType = RequestType.Set });

			request.Add(oldName);
			request.Add(newName);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public void SaveMatterMetricSettings(MatterMetricSettings settings)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveMatterMetricSettings", RequestType = RequestType.Set });

			request.Add(settings);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public void SaveMatterMetricDetailSettings(CBKeyValuePairCollection details)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveMatterMetricDetailSettings", RequestType = RequestType.Set });

			request.Add(details);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public MatterMetricSettings GetMatterMetricSettings()
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricSettings" });

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as MatterMetricSettings;
		}

		public List<MatterMetricHistoryItem> GetMatterMetricHistory(Guid relatedId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricHistory" });

			request.Add(relatedId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			MatterMetricHistoryItem[] results = response.GetArray<MatterMetricHistoryItem>(0);

			// A null array from position 0 becomes an empty list, so callers always receive a
			// non-null list.
			return results == null ? new List<MatterMetricHistoryItem>() : results.ToList();
		}

		public FilterResult MatterMetricReportFilter(MatterMetricReportFilter filter)
		{	
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_MatterMetricReportFilter" });

			request.Add(filter);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.Get(0) as FilterResult;
		}

		/// <summary>
		/// The paging arguments come first and the filter last, while
		/// MatterMetricsReportGetFullReport adds the filter before the columns. Each method's own
		/// order must be kept.
		/// </summary>
		public MatterMetricReportResponse MatterMetricReportGetPage(Guid resultsId, int start, int pageSize, MatterMetricReportColumn[] columns, MatterMetricReportFilter filter)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_MatterMetricReportGetPage" });

			request.Add(resultsId);
			request.Add(start);
			request.Add(pageSize);
			request.Add(columns);
			request.Add(filter);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.Get(0) as MatterMetricReportResponse;
		}

		public MatterMetricReportResponse MatterMetricsReportGetFullReport(MatterMetricReportFilter filter, MatterMetricReportColumn[] columns)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_MatterMetricReportGetFullReport" });

			request.Add(filter);
			request.Add(columns);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.Get(0) as MatterMetricReportResponse;
		}

		public MatterMetricSettingsDropDowns GetMatterMetricSettingsDropDowns(int matterSeparatorObjectType)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricSettingsDropDowns" });

			request.Add(matterSeparatorObjectType);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as MatterMetricSettingsDropDowns;
		}

		public CBKeyValuePair[] GetMatterMetricDetailSettings()
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetMatterMetricDetailSettings" });

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<CBKeyValuePair>(0);
		}

		public MatterMetricsModel GetMatterMetrics(Guid objectId, int objectType)
		{
			CBAPIRequest request = GetRequest("Get_GetMatterMetrics");

			request.Add(objectId);
			request.Add(objectType);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as MatterMetricsModel;
		}

		public void SaveMatterMetrics(MatterMetricsModel matterMetrics)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveMatterMetrics", RequestType = RequestType.Set });

			request.Add(matterMetrics);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public void DeleteMatterMetric(int metricId)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_DeleteMatterMetric", RequestType = RequestType.Set });

			request.Add(metricId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// The out parameters start as empty strings and are then overwritten by ParseString over
		/// positions 0 and 1.
		/// </summary>
		public void GetUserEmailAndDisplayName(Guid userId, out string displayName, out string userEmail)
		{
			displayName = string.Empty;
			userEmail = string.Empty;

			CBAPIRequest request = GetRequest("Get_GetUserEmailAndDisplayName");

			request.Add(userId);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			displayName = ParseString(response.Get(0));
			userEmail = ParseString(response.Get(1));
		}

		/// <summary>
		/// The settings class is named by its assembly-qualified type name, so one request method
		/// can serve any settings type. The reply is cast with `as T`, so a value of another type
		/// yields null rather than an exception.
		/// </summary>
		public T GetServerSettings<T>() where T : class, new()
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetServerSettings" });

			request.Add(typeof(T).AssemblyQualifiedName);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as T;
		}

		/// <summary>
		/// objectId may be null and is sent as-is. lookupFields is a params array, so a call with
		/// no extra arguments sends an empty array, not null.
		/// </summary>
		public T GetObjectSettings<T>(Guid? objectId, params int[] lookupFields) where T : class, new()
		{
			CBAPIRequest request = GetRequest("Get_GetObjectSettings");

			request.Add(typeof(T).AssemblyQualifiedName);
			request.Add(objectId);
			request.Add(lookupFields);

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as T;
		}

		/// <summary>
		/// Unlike the getters, this sends no type name; only the settings object goes into the
		/// request.
		/// </summary>
		public void SaveServerSettings<T>(T settingsToSave)
		{
			CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SetServerSettings", RequestType = RequestType.Set });

			request.Add(settingsToSave);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public CBSettingsGroup[] GetSysAdminSettings()
		{
			CBAPIRequest request = GetRequest("Get_GetSysAdminSettings");

			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response.GetArray<CBSettingsGroup>(0);
		}

		public Guid GenerateInvoice(int billableObjectType, CBObjectData billableObject, CBObjectData[] billableObjects, DateTime entryDateStart, DateTime entryDateEnd, Guid resultsId, DateTime issueDate, decimal flatFeeAmount)
		{			
			var request = GetRequest(new RequestMethod { MethodName = "Set_GenerateInvoice", RequestType = RequestType.Set });

			request.Add(billableObjectType);
			request.Add(billableObject);
			request.Add(billableObjects);
			// The dates go over as text through ToString("d"), the current culture's short date
			// pattern, so the exact string sent depends on the thread's culture.
			request.Add(entryDateStart.ToString("d"));
			request.Add(entryDateEnd.ToString("d"));
			request.Add(resultsId);
			request.Add(issueDate.ToString("d"));
			request.Add(flatFeeAmount);

			var response = Request(request);
			HandleResponse(response);

			// Position 0 must be exactly the string "success", compared with ordinal,
			// case-sensitive ==. Anything else, including null or a non-string value that `as`
			// turns into null, throws a plain Exception with that value as its message. The Guid
			// at position 1 is read only after the check passes.
			string result = response[0] as string;

			if (result != "success")
			{
				throw new Exception(result);
			}

			return ParseGuid(response[1]);
		}

		public void LinkItemToInvoice(Guid invoiceId, Guid lineItemId)
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_LinkItemToInvoice", RequestType = RequestType.Set });

			request.Add(invoiceId);
			request.Add(lineItemId);

			var response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Both flags default to false, and all three values are always sent in this order.
		/// </summary>
		public void CalculateFormulasForResultSet(Guid resultsId, bool deleteResultSet = false, bool unpauseOnCompletion = false)
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_CalculateFormulasForResultSet", RequestType = RequestType.Set });

			request.Add(resultsId);
			request.Add(deleteResultSet);
			request.Add(unpauseOnCompletion);

			var response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Returns only a Guid parsed from position 0. GetFormulaLatestMessages takes a Guid handle
		/// and reports status messages plus a completion flag.
		/// </summary>
		public Guid RecalculateAllFormulas()
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_RecalculateAllFormulas", RequestType = RequestType.Set });

			var response = Request(request);
			HandleResponse(response);

			return ParseGuid(response.Get(0));
		}

		/// <summary>
		/// Builds the status object locally: the message array comes from position 0 and IsComplete
		/// from position 1, with false as ParseBoolean's second argument.
		/// </summary>
		public Mesa.ReceivedMessageStatus GetFormulaLatestMessages(Guid HandleId)
		{
			Mesa.ReceivedMessageStatus receivedMessageStatus = new Mesa.ReceivedMessageStatus();

			var request = GetRequest(new RequestMethod { MethodName = "Get_GetLatestMessages", RequestType = RequestType.Get });
			request.Add(HandleId);
			var response = Request(request);
			HandleResponse(response);

			Mesa.StatusMessage[] statusMessages = response.GetArray<Mesa.StatusMessage>(0);
			bool isComplete = ParseBoolean(response.Get(1), false);

			receivedMessageStatus.StatusMessages = statusMessages;
			receivedMessageStatus.IsComplete = isComplete;

			return receivedMessageStatus;
		}

		/// <summary>
		/// Convenience overload that forwards a null referenceId, so the request carries only the
		/// comments.
		/// </summary>
		public int PauseFormulaCalculation(string comments)
		{
			return PauseFormulaCalculation(null, comments);
		}

		/// <summary>
		/// referenceId and comments are sent in that order, and the int at position 0 goes through
		/// ParseInteger with -1 as its second argument. The two unpause methods below take either
		/// an int paused-calculation id or a Guid reference id, matching the two identifiers this
		/// method deals in.
		/// </summary>
		public int PauseFormulaCalculation(Guid? referenceId, string comments)
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_PauseFormulaCalculation", RequestType = RequestType.Set });

			request.Add(referenceId);
			request.Add(comments);

			var response = Request(request);
			HandleResponse(response);

			return ParseInteger(response[0], -1);
		}

		/// <summary>
		/// deleteResultSet defaults to false and is always sent after the id.
		/// </summary>
		public void UnpauseFormulaCalculationByPausedCalculationId(int pausedCalculationId, bool deleteResultSet = false)
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_UnpauseFormulaCalculationByPausedCalculationId", RequestType = RequestType.Set });

			request.Add(pausedCalculationId);
			request.Add(deleteResultSet);

			var response = Request(request);
			HandleResponse(response);
		}

		public void UnpauseFormulaCalculationByReferenceId(Guid referenceId, bool deleteResultSet = false)
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_UnpauseFormulaCalculationByReferenceId", RequestType = RequestType.Set });

			request.Add(referenceId);
			request.Add(deleteResultSet);

			var response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// The Utils_ methods below follow the same pattern with at most three arguments. Those
		/// returning a Guid parse it from position 0, and the others return nothing once
		/// HandleResponse has run.
		/// </summary>
		public Guid Utils_RebuildAllIndexes()
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_RebuildAllIndexes", RequestType = RequestType.Set });
			var response = Request(request);
			HandleResponse(response);
			return ParseGuid(response[0]);
		}

		public void Utils_PostAllInvoices()
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_PostAllInvoices", RequestType = RequestType.Set });
			var response = Request(request);
			HandleResponse(response);
		}

		public void Utils_UnPostAllInvoices()
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_UnPostAllInvoices", RequestType = RequestType.Set });
			var response = Request(request);
			HandleResponse(response);
		}

		public void Utils_UnPostLastBillOnAllMatters()
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_UnPostLastBillOnAllMatters", RequestType = RequestType.Set });
			var response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// fromDate is nullable, and a null is added as-is.
		/// </summary>
		public void Utils_AutoAllocateAccountsPayable(DateTime? fromDate)
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_AutoAllocateAccountsPayable", RequestType = RequestType.Set });
			request.Add(fromDate);
			var response = Request(request);
			HandleResponse(response);
		}

		public void Utils_AutoAllocatePaymentsAndCredits(DateTime? fromDate)
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_AutoAllocatePaymentsAndCredits", RequestType = RequestType.Set });
			request.Add(fromDate);

			var response = Request(request);
			HandleResponse(response);
		}

		public void Utils_ConvertImportedPaymentsToUnallocated()
		{
			var request = GetRequest(new RequestMethod { MethodName = "Set_ConvertImportedPaymentsToUnallocated", RequestType = RequestType.Set });
			var response = Request(request);
			HandleResponse(response);
		}

		/// <summary>
		/// Returns the text at position 0 through `as string`, which gives null when that value is
		/// not a string.
		/// </summary>
		public string Utils_CreateTrustAccounts(int bankAccountNameField)
		{
			CBAPIRequest request = GetRequest(new RequestMethod() { MethodName = "Set_CreateTrustAccounts", RequestType = RequestType.Set });
			request.Add(bankAccountNameField);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
			return response.Get(0) as string;
		}

		/// <summary>
		/// ParseInteger gets 0 here as its second argument, unlike the -1 used by the template and
		/// pause methods.
		/// </summary>
		public int Utils_ColorAllUncoloredActivitiesWithUserLookup(int userLookupField)
		{
			var request = GetRequest("Set_ColorAllUncoloredActivitiesWithUserLookup", RequestType.Set);
			request.Add(userLookupField);

			var response = Request(request);
			HandleResponse(response);
			return ParseInteger(response.Get(0), 0);
		}

		/// <summary>
		/// Both import methods use RequestType.Run through the shorter GetRequest overload, refer
		/// to the import file by Guid, and return a Guid parsed from position 0.
		/// </summary>
		public Guid Utils_RunRateTablesImport(int objectType, int importField, Guid importFileGuid)
		{
			var request = GetRequest("Run_RunRateTablesImport", RequestType.Run);
			request.Add(objectType);
			request.Add(importField);
			request.Add(importFileGuid);

			var response = Request(request);
			HandleResponse(response);
			return ParseGuid(response.Get(0));
		}

		public Guid Utils_RunChartOfAccountsImport(Guid importFileGuid, DateTime? openingBalanceJournalEntryDate)
		{
			var request = GetRequest("Run_RunChartOfAccountsImport", RequestType.Run);
			request.Add(importFileGuid);
			request.Add(openingBalanceJournalEntryDate);

			var response = Request(request);
			HandleResponse(response);
			return ParseGuid(response.Get(0));
		}

		/// <summary>
		/// Uses the name-only GetRequest overload and returns text from ParseString over position
		/// 0.
		/// </summary>
		public string Utils_ValidateCsv(Guid importFileGuid, int importType)
		{
			var request = GetRequest("Get_ValidateCsv");
			request.Add(importFileGuid);
			request.Add(importType);

			var response = Request(request);
			HandleResponse(response);
			return ParseString(response.Get(0));
		}

		public void SetInvoiceItemsPriceAndPermission(Guid resultsId)
		{
			var request = GetRequest("Set_SetInvoiceItemsPriceAndPermission", RequestType.Set);
			request.Add(resultsId);

			var response = Request(request);
			HandleResponse(response);
		}

		public RevenueAndCommissionsReportLine[] GetRevenueAndCommissionsReport(RevenueAndCommissionsReportFilter filter)
		{
			var request = GetRequest(new RequestMethod() { MethodName = "Get_RevenueAndCommissionsReport" });
			request.Add(filter);
			// A literal false is always sent as the second argument, so callers cannot set it.
			request.Add(false);

			var response = Request(request);
			HandleResponse(response);
			// A null array from position 0 is replaced by an empty array, so the result is never
			// null.
			return response.GetArray<RevenueAndCommissionsReportLine>(0) ?? new RevenueAndCommissionsReportLine[0];
		}
	}
}
