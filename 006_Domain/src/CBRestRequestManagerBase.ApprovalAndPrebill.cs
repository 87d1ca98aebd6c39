/*
 * Wraps one remote API call per method so that callers can fetch and change chat and notification
 * settings, billing entry approval and amounts, fee arrangements, prebill snapshots, schema items,
 * search results and file or attachment data. Each method builds a CBAPIRequest from a RequestID
 * method name, or from a literal name in two cases, and marks write calls with RequestType.Set. It
 * then adds its arguments one after another, sends the request through Request, and passes the
 * reply to HandleResponse. Methods that return something read positional slots of the
 * CBAPIResponse only after HandleResponse. The methods keep no fields of their own here, so each
 * call is a single independent round trip.
 */
using System;
using System.Collections.Generic;
using Torlaro.FileSystem.Data;
using MesaUtilities;
using Newtonsoft.Json;
using RestSharp;
using System.Linq;

using System.Runtime.Serialization.Json;

namespace Domain
{
	public partial class CBRestRequestManagerBase : ICBRequestManager
	{
		/// <summary>
		/// Sends the user id as the only argument and returns the first reply slot through
		/// ParseString. GetUserNameFromId, GetCurrentUserColor and GetObjectTypeName below use the
		/// same shape.
		/// </summary>
		public String GetChatAvatar(Guid userId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetChatAvatar
				} );
			request.Add( userId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}

		/// <summary>
		/// The settings come back through a direct cast of slot 0, so a reply value of any other
		/// type throws InvalidCastException instead of being converted.
		/// </summary>
		public NotificationSettings GetNotificationSettings(Guid userId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetNotificationSettings
				} );
			request.Add( userId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return (NotificationSettings)response[0];
		}
		/// <summary>
		/// Write calls like this one set RequestType.Set on the RequestMethod. Read calls in this
		/// file either leave RequestType unset or set RequestType.Get. Nothing is read back from
		/// the reply.
		/// </summary>
		public void SetNotifSound(Guid userId, Boolean notifsound)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_SetNotifSound
				} );
			request.Add( userId );
			request.Add( notifsound );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		/// <summary>
		/// closeTime is a nullable decimal and is added as it is, so a null goes out as the
		/// argument and is not replaced with zero.
		/// </summary>
		public void SetCloseNotificationTime(Guid userId, decimal? closeTime)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_SetCloseNotificationTime
				} );
			request.Add( userId );
			request.Add( closeTime );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		public String GetUserNameFromId(Guid user_id){
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetUserNameFromId
				} );
			request.Add( user_id );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}

		/// <summary>
		/// The three values are added in parameter order: the status code, the entry id, then the
		/// approval text. UpdateMultipleApprovedStatus below sends the same three values with a
		/// list of ids in the middle slot.
		/// </summary>
		public void UpdateApprovedStatus(Int32 approvedStatus, Guid billingEntryId, string approvedString)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateApprovedStatus
				} );
			request.Add( approvedStatus );
			request.Add( billingEntryId );
			request.Add( approvedString );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}

		public void UpdateMultipleApprovedStatus(Int32 approvedStatus, Guid[] billingEntryIds, string approvedString)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateMultipleApprovedStatus
				} );
			request.Add( approvedStatus );
			// ToList runs after GetRequest but before Request is called, so a null billingEntryIds
			// throws ArgumentNullException and nothing is sent. The same holds for every Guid[]
			// parameter in this file that goes through ToList.
			request.Add( billingEntryIds.ToList());
			request.Add( approvedString );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		public void UpdateBillingEntryDescription(Guid billingEntryId,string currentDescr)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateBillingEntryDescription
				} );
			request.Add( billingEntryId );
			request.Add( currentDescr );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		/// <summary>
		/// The total is not derived from the hours here. Both values go out exactly as the caller
		/// passes them.
		/// </summary>
		public void UpdateBillingEntryActual(Guid billingEntryId, decimal currentHours, decimal totalPrice)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateBillingEntryActual
				} );
			request.Add( billingEntryId );
			request.Add( currentHours );
			request.Add( totalPrice );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		/// <summary>
		/// Has the same argument layout as UpdateBillingEntryRate below. That method sends a price
		/// instead of hours in the second slot, followed by the total and the non-billable flag.
		/// </summary>
		public void UpdateBillingEntryBillable( Guid billingEntryId, decimal currentHours, decimal totalPrice, bool isnonbillable )
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateBillingEntryBillable
				} );
			request.Add( billingEntryId );
			request.Add( currentHours );
			request.Add( totalPrice );
			request.Add( isnonbillable );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		public void UpdateBillingEntryRate( Guid billingEntryId, decimal currentPrice, decimal totalPrice, bool isnonbillable )
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateBillingEntryRate
				} );
			request.Add( billingEntryId );
			request.Add( currentPrice );
			request.Add( totalPrice );
			request.Add( isnonbillable );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		public void SetBillingEntryInactive(Guid entry)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_SetBillingEntryInactive
				} );
			request.Add( entry );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		/// <summary>
		/// Both dates travel as strings, and nothing here parses or checks their format. The answer
		/// is read from slot 0, with false passed to ParseBoolean as the fallback.
		/// </summary>
		public bool CheckForUnapprovedTime(Guid matter, string startDate, string endDate)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckForUnapprovedTime
				} );
			request.Add( matter );
			request.Add( startDate );
			request.Add( endDate );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}

		/// <summary>
		/// Both filter arguments are always sent, even at their defaults of 0 and null. The reply
		/// array is copied into a new list, so the caller gets an empty list, never null, when the
		/// reply holds no array or an empty one.
		/// </summary>
		public List<FeeArrangement> GetFeeArrangements( Guid matterId, int feeArrangementId = 0, int[] feeArrangementIdList = null )
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetFeeArrangements
				} );
			request.Add( matterId );
			request.Add( feeArrangementId );
			request.Add( feeArrangementIdList );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			FeeArrangement[] feeArrangements = response.GetArray<FeeArrangement>(0);

			List<FeeArrangement> result = new List<FeeArrangement>();

			if(feeArrangements != null && feeArrangements.Any())
			{
				result.AddRange(feeArrangements);
			}

			return result;
		}
		public FeeArrangement GetActiveFeeArrangement(Guid matterId)
		{
			// Uses the GetRequest overload that takes only the method id. The reply slot is cast
			// directly to FeeArrangement.
			CBAPIRequest request = GetRequest(RequestID.Get_GetActiveFeeArrangement);
			request.Add( matterId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return (FeeArrangement)response[0];
		}

		/// <summary>
		/// Reads two reply slots. Slot 1 becomes errorMsg, and slot 0 is parsed as an integer with
		/// 0 as the fallback and returned. The incoming value of errorMsg is never read, only
		/// overwritten.
		/// </summary>
		public int SaveFeeArrangementDetails( FeeArrangement feeArrangement, ref string errorMsg, bool skipValidation = false )
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Set_SaveFeeArrangement,
					RequestType = RequestType.Set
				} );
			request.Add(feeArrangement);
			request.Add(skipValidation);

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			errorMsg = MesaUtilsBase.ParseString( response[1] );
			return MesaUtilsBase.ParseInteger( response[0], 0 );
		}

		public string DeleteFeeArrangement(Int32 arrangementId)
		{
			// Passes the method id and RequestType.Set straight to a GetRequest overload instead
			// of building a RequestMethod. The returned string is the first reply slot.
			CBAPIRequest request = GetRequest(RequestID.Set_DeleteFeeArrangement, RequestType.Set);
			request.Add(arrangementId);

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}
		/// <summary>
		/// The parameter called result is the id sent as the first argument. The Guid returned is
		/// parsed separately from reply slot 0. CheckPrebillTimeApproved below has the same layout,
		/// with a boolean in place of the BillingSettings.
		/// </summary>
		public Guid CheckMatterTimeApproved(Guid result, bool onlyApproved, BillingSettings dateRange)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckMatterTimeApproved
				} );
			request.Add( result );
			request.Add( onlyApproved );
			request.Add( dateRange );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseGuid( response[0] );
		}

		public Guid CheckPrebillTimeApproved(Guid result, bool onlyApproved, bool preBillApproval)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckPrebillTimeApproved
				} );
			request.Add( result );
			request.Add( onlyApproved );
			request.Add( preBillApproval );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseGuid( response[0] );
		}

		/// <summary>
		/// Adds no arguments, so the request carries only the method id. The integer reply falls
		/// back to 0.
		/// </summary>
		public Int32 GetTimeEntryResponsibleType()
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetTimeEntryResponsibleType
				} );
			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseInteger( response[0], 0 );
		}
	
		/// <summary>
		/// The type code is sent as an Int32, and its name comes back as a string from slot 0.
		/// </summary>
		public string GetResponsibleTypeName(Int32 type)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetResponsibleTypeName
				} );
			request.Add( type );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}
		public Guid GetBillingEntryMatterId(Guid billingEntryId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetBillingEntryMatterId
				} );
			request.Add( billingEntryId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseGuid( response[0] );
		}
		public string GetBillingEntryMatterName(Guid matterId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetBillingEntryMatterName
				} );
			request.Add( matterId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}
		/// <summary>
		/// Sends two ids and returns slot 0 parsed as an integer, with 0 as the fallback.
		/// </summary>
		public Int32 ResetBillingEntryInvoiceId(Guid billingEntryId, Guid invoiceId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_ResetBillingEntryInvoiceId
				} );
			request.Add( billingEntryId );
			request.Add( invoiceId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseInteger( response[0], 0 );
		}

        public void RunFlatFeeAllocations(string startDate, string endDate, int arrangementId)
		{
			CBAPIRequest request = GetRequest(RequestID.Set_RunFlatFeeAllocations, RequestType.Set);

			// Arguments are sent as arrangementId, startDate, endDate, which is not the parameter
			// order. A change to the signature must leave this sequence as it is.
			request.Add(arrangementId);
			request.Add(startDate);
			request.Add(endDate);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}

		public void RemoveAllocationsAndActivate(FeeArrangement feeArrangement)
        {
			// The whole FeeArrangement object is the only argument, and nothing is read back from
			// the reply.
			CBAPIRequest request = GetRequest(RequestID.Set_RemoveAllocationsAndActivate, RequestType.Set);

			request.Add(feeArrangement);

			CBAPIResponse response = Request(request);
			HandleResponse(response);
		}
		
		/// <summary>
		/// Takes one invoice id and returns a boolean with false as the fallback.
		/// CheckForPrebillSnapshot and CheckForOutsideApprovals below read their answer the same
		/// way.
		/// </summary>
		public Boolean CheckPrebillForUnapprovedTime(Guid invoiceId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckPrebillForUnapprovedTime
				} );
			request.Add( invoiceId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		public Boolean CheckForUnapprovedEntries(Guid[] entryIds)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckForUnapprovedEntries
				} );
			request.Add( entryIds.ToList());

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		public void SetEntryPosition(Guid[] entryIds)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_SetEntryPosition
				} );
			request.Add( entryIds.ToList());

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		/// <summary>
		/// invoiceId is nullable, so a null id is sent as it is. The integer result falls back to
		/// 0.
		/// </summary>
		public Int32 CheckFeeArrangement(Guid? invoiceId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckFeeArrangement
				} );
			request.Add(invoiceId);

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseInteger( response[0], 0 );
		}
		public void ResetInvoicePosition(Guid[] entryIds)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Set_ResetInvoicePosition,
					RequestType = RequestType.Set
				} );
			request.Add( entryIds.ToList());

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		public void UpdateBillingEntryCredit(Guid billingEntryId, decimal hours)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateBillingEntryCredit
				} );
			request.Add( billingEntryId );
			request.Add( hours );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		public void ApprovePostedEntries(Guid[] entryIds, string approvedString)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Set_ApprovePostedEntries,
					RequestType = RequestType.Set
				} );
			request.Add( entryIds.ToList());
			request.Add( approvedString );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		
		public bool CheckForPrebillSnapshot( Guid invoiceId )
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckForPrebillSnapshot
				} );
			request.Add( invoiceId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		/// <summary>
		/// Sends only the invoice id and the model text. UpdatePrebillModel below also sends a
		/// version number and the user's name and id. The model string is not checked here.
		/// </summary>
		public void SavePrebillModel(Guid invoiceId, string prebillModel)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Set_SavePrebillModel,
					RequestType = RequestType.Set
				} );
			request.Add( invoiceId );
			request.Add( prebillModel );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		/// <summary>
		/// version goes out as the second argument beside the invoice id, and the model text is
		/// read from slot 0.
		/// </summary>
		public string GetPrebillModel(Guid invoiceId, int version)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetPrebillModel
				} );
			request.Add( invoiceId );
			request.Add( version );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}
		
		/// <summary>
		/// The history object is taken from slot 0 by a direct cast, so a reply of another type
		/// throws instead of giving null.
		/// </summary>
		public PrebillSnapshotHistory GetPrebillSnapshotHistory(Guid invoiceId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetPrebillSnapshotHistory
				} );
			request.Add( invoiceId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return (PrebillSnapshotHistory)response[0];
		}
		public void UpdatePrebillModel(Guid invoiceId, string prebillModel, int version, string userName, Guid userId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Set_UpdatePrebillModel,
					RequestType = RequestType.Set
				} );
			request.Add( invoiceId );
			request.Add( prebillModel );
			request.Add( version );
			request.Add( userName );
			request.Add( userId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		
		/// <summary>
		/// Sends the user id, the outside-approval flag and the invoice id in that order. The info
		/// object is cast directly from slot 0.
		/// </summary>
		public PrebillApprovalInvoiceInfo GetPrebillApprovalInvoiceInfo(Guid userId, bool outsideApproval, Guid invoiceId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetPrebillApprovalInvoiceInfo
				} );
			request.Add( userId );
			request.Add( outsideApproval );
			request.Add( invoiceId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return (PrebillApprovalInvoiceInfo)response[0];
		}
		/// <summary>
		/// Returns whatever GetArray gives for slot 0. Unlike GetFeeArrangements, this method does
		/// not replace a missing array with an empty one.
		/// </summary>
		public String[] GetMatterIdandName(Guid invoiceId){
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetMatterIdandName
				} );
			request.Add( invoiceId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return response.GetArray<String>( 0 );
		}
		/// <summary>
		/// Although this is a Set request, it still reads a boolean result from slot 0, with false
		/// as the fallback.
		/// </summary>
		public Boolean UpdateHasApprovalAction(Int32 nodeId, int actionId, Boolean approvalaction){
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Set,
					MethodName = RequestID.Set_UpdateHasApprovalAction
				} );
			request.Add( nodeId );
			request.Add( actionId );
			request.Add( approvalaction );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		public String GetCurrentUserColor(Guid userId){
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetCurrentUserColor
				} );
			request.Add(userId);

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}
		
		public Boolean CheckHasApprovalAction(Int32 nodeId){
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckHasApprovalAction
				} );
			request.Add(nodeId);

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		public String GetObjectTypeName(Int32 objectType){
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetObjectTypeName
				} );
			request.Add(objectType);

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseString( response[0] );
		}
		public bool CheckIfEntryIsOnPosted(Guid billingEntryId)
		{
			// Sets RequestType.Get explicitly, which most read methods in this file leave unset.
			// CheckIfEntryFlatRate below does the same.
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Get,
					MethodName = RequestID.Get_CheckIfEntryIsOnPosted
				} );
			request.Add( billingEntryId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		public bool CheckIfEntryFlatRate(Guid billingEntryId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					RequestType = RequestType.Get,
					MethodName = RequestID.Get_CheckIfEntryIsFlatRate
				} );
			request.Add( billingEntryId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		/// <summary>
		/// Sends the invoice id with an approval string, the same kind of text argument that
		/// ApprovePostedEntries sends with its list of entry ids.
		/// </summary>
		public void PrebillFinalApproval(Guid invoiceId, string approvedString)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Set_PrebillFinalApproval,
					RequestType = RequestType.Set
				} );
			request.Add( invoiceId );
			request.Add( approvedString );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		public Boolean CheckForOutsideApprovals(Guid invoiceId, Guid currentUserId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_CheckForOutsideApprovals
				} );
			request.Add( invoiceId );
			request.Add( currentUserId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		
		/// <summary>
		/// The chat list is returned straight from GetArray with no empty-array substitution, so
		/// callers must handle whatever GetArray yields for a missing slot.
		/// </summary>
		public SecureChatDefinition[] GetSecureChatList(Guid userId, Guid objectId, Boolean canView)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetSecureChatList
				} );
			request.Add(userId);
			request.Add(objectId);
			request.Add(canView);


			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return response.GetArray<SecureChatDefinition>(0);
		}
		/// <summary>
		/// Both numbers are sent as plain strings without checks, and the reply is cast directly to
		/// SecureChatMessages.
		/// </summary>
		public SecureChatMessages FindSecureChatIdSenderId(String phoneNumber, String plivoNumber){
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_FindSecureChatIdSenderId
				} );
			request.Add(phoneNumber);
			request.Add(plivoNumber);


			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return (SecureChatMessages)response[0];
		}
		
		/// <summary>
		/// The whole message object is the only argument, and nothing is read back.
		/// </summary>
		public void StoreSMSInSecureChatMessages(SecureChatMessages smsInfo)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Set_StoreSMSInSecureChatMessages,
					RequestType = RequestType.Set
				} );
			request.Add(smsInfo);


			CBAPIResponse response = Request( request );
			HandleResponse( response );
		}
		/// <summary>
		/// Unlike every other method here, failures are caught and reported through the return
		/// value rather than thrown. The returned text keeps its initial value unless the catch
		/// block replaces it with an exception message.
		/// </summary>
		public String GetUserSettings(Int32 settingsType, ref String settingreturn, ref DateTime lastUpdate)
		{
			// Both outputs are reset before anything is tried, so a failure at GetRequest, Request
			// or HandleResponse leaves them at "" and DateTime.MinValue. If ParseDate is the step
			// that throws, settingreturn keeps the text already parsed while lastUpdate stays at
			// MinValue.
			settingreturn = "";
			lastUpdate = DateTime.MinValue;

			string Exception = string.Empty;
			try
			{
				CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetUserSettings
				} );
				request.Add(settingsType);

				CBAPIResponse response = Request( request );
				HandleResponse( response );

				// Slot 0 holds the setting text and slot 1 the update time. Both are read only
				// after HandleResponse has returned.
				settingreturn = MesaUtilsBase.ParseString( response[0] );
				lastUpdate = MesaUtilsBase.ParseDate( response[1] );

			}

			catch ( Exception ex )
			{
				Exception = ex.Message;

			}
			return Exception;
		}
		public SchemaObject GetSchemaObject(int objectType)
		{
			// The schema object is read with as, so a slot of another type gives null instead of
			// throwing.
			CBAPIRequest request = GetRequest(new RequestMethod()
			{
				MethodName = RequestID.Get_GetSchemaObject
			});
			request.Add(objectType);
			CBAPIResponse response = Request(request);
			HandleResponse(response);

			return response[0] as SchemaObject;
		}

		/// <summary>
		/// Always returns a DataSet. It is empty when slot 0 is null; otherwise the slot's ToString
		/// text is turned into a DataSet by XmlToDataSet. The next three DataSet methods repeat
		/// this pattern.
		/// </summary>
		public System.Data.DataSet MesaObjectGetCompleteObject(Guid mesaObjId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_MesaObjectGetCompleteObject
				} );
			request.Add(mesaObjId);

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			System.Data.DataSet result = new System.Data.DataSet();

			if (response.Get(0) != null)
			{
				result =  MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
			}

			return result;
		}
		public System.Data.DataSet MesaObjectGetRelatedObjectByRelationships(string objectIds, string relationshipTypes)
        {
			// The method name is a literal string rather than a RequestID member, so a misspelling
			// surfaces only at run time.
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = "Get_MesaObjectGetRelatedObjectByRelationships"
				} );
			request.Add(objectIds);
			request.Add(relationshipTypes);

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			System.Data.DataSet result = new System.Data.DataSet();

			if (response.Get(0) != null)
			{
				result =  MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
			}

			return result;
		}
		/// <summary>
		/// The seven search arguments go out in parameter order. maxCount and wildCardInfo are
		/// passed as given, with no range checks here.
		/// </summary>
		public System.Data.DataSet GetObjectFindItems(string searchObjectTypes,  int itemType,  int maxCount,  int wildCardInfo,  string find,  int sysItemTypeSet,  bool findInactive)
        {
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetObjectFindItems
				} );
			request.Add(searchObjectTypes);
			request.Add(itemType);
			request.Add(maxCount);
			request.Add(wildCardInfo);
			request.Add(find);
			request.Add(sysItemTypeSet);
			request.Add(findInactive);

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			System.Data.DataSet result = new System.Data.DataSet();

			if (response.Get(0) != null)
			{
				result =  MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
			}

			return result;
		}
		public System.Data.DataSet GetObjectFindBulk(  int mesaObjType,  int itemType,  string find,  bool findInactive)
        {
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetObjectFindBulk
				} );
			request.Add(mesaObjType);
			request.Add(itemType);
			request.Add(find);
			request.Add(findInactive);

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			System.Data.DataSet result = new System.Data.DataSet();

			if (response.Get(0) != null)
			{
				result =  MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());
			}

			return result;
		}
		/// <summary>
		/// Sends the file object and the byte count, then reads three slots: the data in slot 0,
		/// the count in slot 1 and a replacement file object in slot 2.
		/// </summary>
		public int FileRead(ref MesaFile downloadFile,ref byte[] buffer, int bytesToRead)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_FileRead,
					RequestType = RequestType.Get
				} );
			request.Add( downloadFile );
			request.Add( bytesToRead );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			// The buffer is replaced rather than filled in place, so the caller's array may change
			// identity or come back null. Use the returned count, not buffer.Length, to know how
			// many bytes are valid. The JSON reply carries the bytes as an array of numbers.
			object[] bytes = response[0] as object[];
			// Each element goes through Convert.ToByte, which throws OverflowException for a
			// number outside 0 to 255. If slot 0 is neither object[] nor byte[], buffer ends up
			// null.
			buffer = bytes != null ? bytes.Select( b => Convert.ToByte( b ) ).ToArray() : response[0] as byte[];
			int result = MesaUtilsBase.ParseInteger( response[1], 0 );
			// downloadFile is overwritten by slot 2 through as, so the caller's reference becomes
			// null when that slot is not a MesaFile.
			downloadFile = response[2] as MesaFile;

			return result;
		}
		public bool IsAuthorized(Guid objectId, int objectType, int allowRights)
		{
			// Like the related-objects query above, this call names its remote method with a
			// literal string instead of a RequestID member.
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = "Get_IsAuthorized"
				} );
			request.Add( objectId );
			request.Add( objectType );
			request.Add( allowRights );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return MesaUtilsBase.ParseBoolean( response[0], false );
		}
		
		public long GetEmailSizeLimit()
		{
			// Takes no arguments and parses slot 0 as a long, with 0 as the fallback.
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetEmailSizeLimit
				} );

			CBAPIResponse response = Request( request );
			HandleResponse( response );
			return MesaUtilsBase.ParseLong( response[0], 0 );
			
		}public NameGuidType GetNameGuidType(Guid objectid)
		{
			// The reply slot is read with as, so a missing or differently typed value returns null
			// instead of throwing.
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_GetNameGuidType
				} );
			request.Add(objectid);

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return response[0] as NameGuidType;
		}
		public MesaFile EmailAttachmentDownload(EmailAttachmentInfo attachmentToDownload,long nextByteToRead)
		{
			// nextByteToRead is sent as a long beside the attachment info. Slot 0 is read with as,
			// giving null rather than an exception when it is not a MesaFile.
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_EmailAttachmentDownload
				} );
			request.Add(attachmentToDownload);
			request.Add(nextByteToRead);

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return response[0] as MesaFile;
		}
		public SchemaItem ItemGet( int objectType, int itemType)
		{
			// Looks up a schema item by object type and item type, returning null through as when
			// slot 0 is not a SchemaItem. ItemGetFromFieldId below does the same from a field id
			// string.
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_ItemGet
				} );
			request.Add( objectType );
			request.Add( itemType );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return response[0] as SchemaItem;
		}
		public SchemaItem ItemGetFromFieldId(String fieldId)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_ItemGetFromFieldId
				} );
			request.Add( fieldId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return response[0] as SchemaItem;
		}
		/// <summary>
		/// Falls back to -1 rather than the 0 used elsewhere in this file, so callers check for -1
		/// to spot a reply that could not be parsed.
		/// </summary>
		public int ItemTypeByCtrlName(String ctrlName, Int32 objectType)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_ItemTypeByCtrlName
				} );
			request.Add( ctrlName );
			request.Add( objectType );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return MesaUtilsBase.ParseInteger( response[0], -1 );
		}
		public bool IsValidSubType(int objectType, int subType)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_IsValidSubType
				} );
			request.Add( objectType );
			request.Add( subType );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return MesaUtilsBase.ParseBoolean( response[0], false );

		}
		public String SubTypeNameGet(int objectType, int subType)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_SubTypeNameGet
				} );
			request.Add( objectType );
			request.Add( subType );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return MesaUtilsBase.ParseString( response[0] );
		}
		/// <summary>
		/// The two optional parent values are always added, so a caller that omits them sends two
		/// nulls in the last two argument slots.
		/// </summary>
		public string BuildFieldId(int objectType, int subType, int? parentType = null, int? parentField = null)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_BuildFieldId
				} );
			request.Add( objectType );
			request.Add( subType );
			request.Add( parentType );
			request.Add( parentField );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return MesaUtilsBase.ParseString( response[0] );

		}
		public String ItemLabelGet(int objectType, int itemType)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_ItemLabelGet
				} );
			request.Add( objectType );
			request.Add( itemType );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return MesaUtilsBase.ParseString( response[0] );
		}
		/// <summary>
		/// The (Int32) cast on an object is an unboxing conversion. It succeeds only when slot 0
		/// holds a boxed Int32, and a boxed long or a string throws InvalidCastException.
		/// </summary>
		public Int32 ItemCtrlTypeGet(int objectType, int itemType)
		{
			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_ItemCtrlTypeGet
				} );
			request.Add( objectType );
			request.Add( itemType );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			return (Int32)response[0];
		}
		public void ParseFieldId( String fieldId, out int objectType, out int itemType, out int parentItemType)
		{
			// C# requires out parameters to be assigned before the method returns normally, and -1
			// is also the fallback used for each reply slot below. For example, a reply of 3, 12
			// and an unparsable third value gives objectType 3, itemType 12 and parentItemType -1.
			objectType = -1;
			itemType = -1;
			parentItemType = -1;

			CBAPIRequest request = GetRequest(
				new RequestMethod()
				{
					MethodName = RequestID.Get_ParseFieldId
				} );
			request.Add( fieldId );

			CBAPIResponse response = Request( request );
			HandleResponse( response );

			objectType = MesaUtilsBase.ParseInteger( response[0], -1 );
			itemType = MesaUtilsBase.ParseInteger( response[1], -1 );
			parentItemType = MesaUtilsBase.ParseInteger( response[2], -1 );
		}
	}
}
