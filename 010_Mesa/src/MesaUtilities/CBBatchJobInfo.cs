/*
 * Holds a serializable snapshot of one batch job: its type, identity, state, owner, timing,
 * progress counts, error text and an optional status DataSet. Most members are plain properties
 * over protected fields. Finished, ReadyToRun and the Paused setter derive their behaviour from
 * State and the paused flag. The copy constructor builds an independent snapshot, duplicating the
 * DataSet. ConvertDates shifts all six timestamps between local and universal time, leaving
 * DateTime.MinValue dates untouched.
 */
using System;
using System.Data;

namespace MesaUtilities
{
	/// <summary>
	/// Summary of the information taken from the CBBatchJob object
	/// </summary>
	[Serializable]
	public class CBBatchJobInfo
	{
		protected BatchJobType batchJobType=MesaUtilities.BatchJobType.Invalid;
		public BatchJobType BatchJobType
		{
			get{return this.batchJobType;}
			set{this.batchJobType = value;}
		}

		protected Guid id=Guid.Empty;
		public Guid Id
		{
			get{return this.id;}
			set{this.id = value;}
		}

		protected BatchJobState jobState=BatchJobState.Invalid;
		public BatchJobState State
		{
			get{return this.jobState;}
			set{this.jobState = value;}
		}

		protected string description=string.Empty;
		public string Description
		{
			get{return this.description;}
			set{this.description = value;}
		}

		/// <summary>
		/// Terminated and Completed are the end states; once State is either one, the Paused setter
		/// ignores assignments.
		/// </summary>
		public bool Finished
		{
			get{return this.State==BatchJobState.Terminated
					  ||this.State==BatchJobState.Completed;}
		}

		/// <summary>
		/// Requires the job to be unpaused and Ready or Running. For example, a Running job with
		/// Paused true reports false.
		/// </summary>
		public bool ReadyToRun
		{
			get{return !this.paused
					&&(this.State==BatchJobState.Ready||this.State==BatchJobState.Running);}
		}

		protected bool paused=false;
		public bool Paused
		{
			get{return this.paused;}
			set
			{
				// Finished jobs ignore the assignment. Otherwise, if the job is currently paused,
				// any assignment, even true again, first moves State to Ready. Pausing an unpaused
				// job leaves State as it was.
				if(!this.Finished)
				{
					//if we are here then were not finished, if we are paused then change state to ready
					if(this.paused)
						this.jobState = BatchJobState.Ready;

					this.paused=value;
				}
			}
		}

		protected Guid mesaUserId=Guid.Empty;
		public Guid MesaUserId
		{
			get{return this.mesaUserId;}
			set{this.mesaUserId = value;}
		}

		/// <summary>
		/// DateTime.MinValue marks a date that has not been set, and ConvertDates relies on this to
		/// skip the field.
		/// </summary>
		protected DateTime submitTime=DateTime.MinValue;
		public DateTime SubmitTime
		{
			get{return this.submitTime;}
			set{this.submitTime = value;}
		}

		protected DateTime startTime=DateTime.MinValue;
		public DateTime StartTime
		{
			get{return this.startTime;}
			set{this.startTime = value;}
		}

		protected DateTime stopTime=DateTime.MinValue;
		public DateTime StopTime
		{
			get{return this.stopTime;}
			set{this.stopTime = value;}
		}

		protected DateTime startTimeScheduled=DateTime.MinValue;
		public DateTime StartTimeScheduled
		{
			get{return this.startTimeScheduled;}
			set{this.startTimeScheduled = value;}
		}

		protected DateTime stopTimeScheduled=DateTime.MinValue;
		public DateTime StopTimeScheduled
		{
			get{return this.stopTimeScheduled;}
			set{this.stopTimeScheduled = value;}
		}

		protected TimeSpan maximumTimeToRun=TimeSpan.Zero;
		public TimeSpan MaximumTimeToRun
		{
			get{return this.maximumTimeToRun;}
			set{this.maximumTimeToRun = value;}
		}

		protected DateTime pauseTimeScheduled=DateTime.MinValue;
		public DateTime PauseTimeScheduled
		{
			get{return this.pauseTimeScheduled;}
			set{this.pauseTimeScheduled = value;}
		}

		protected Guid historyRecordId=Guid.Empty;
		public Guid HistoryRecordId
		{
			get{return this.historyRecordId;}
			set{this.historyRecordId = value;}
		}

		protected Guid mesaUserIdThatStoppedJob=Guid.Empty;
		public Guid MesaUserIdThatStoppedJob
		{
			get{return this.mesaUserIdThatStoppedJob;}
			set{this.mesaUserIdThatStoppedJob = value;}
		}

		protected string errorText=string.Empty;
		public string ErrorText
		{
			get{return this.errorText;}
			set{this.errorText = value;}
		}

		protected int totalCount = 0;
		public int TotalCount
		{
			get{return this.totalCount;}
			set{this.totalCount = value;}
		}

		protected int processedCount = 0;
		public int ProcessedCount
		{
			get{return this.processedCount;}
			set{this.processedCount = value;}
		}

		/// <summary>
		/// A public field rather than a property. The copy constructor duplicates it with
		/// DataSet.Copy, so two snapshots never share status tables.
		/// </summary>
		public DataSet DsBatchStatus = null;

		public CBBatchJobInfo()
		{
		}
		/// <summary>
		/// Copies every member from copyFrom, which must not be null. The DataSet is duplicated
		/// rather than shared.
		/// </summary>
		public CBBatchJobInfo(CBBatchJobInfo copyFrom)
		{
			this.batchJobType = copyFrom.batchJobType;
			this.Id = copyFrom.Id;
			this.State = copyFrom.State;
			this.Description = copyFrom.Description;
			// State is assigned before Paused, so when copyFrom is Finished the setter ignores
			// this value. A finished job that was paused therefore copies with Paused false.
			this.Paused = copyFrom.Paused;
			this.MesaUserId = copyFrom.MesaUserId;
			this.SubmitTime = copyFrom.SubmitTime;
			this.StartTime = copyFrom.StartTime;
			this.StopTime = copyFrom.StopTime;
			this.StartTimeScheduled = copyFrom.StartTimeScheduled;
			this.StopTimeScheduled = copyFrom.StopTimeScheduled;
			this.maximumTimeToRun = copyFrom.maximumTimeToRun;
			this.PauseTimeScheduled = copyFrom.PauseTimeScheduled;
			this.HistoryRecordId = copyFrom.historyRecordId;
			this.MesaUserIdThatStoppedJob = copyFrom.MesaUserIdThatStoppedJob;
			this.TotalCount = copyFrom.totalCount;
			this.ProcessedCount = copyFrom.processedCount;
			this.errorText = copyFrom.ErrorText;
			if(copyFrom.DsBatchStatus != null)
				this.DsBatchStatus = copyFrom.DsBatchStatus.Copy();
		}
		
		/// <summary>
		/// When local is true, each set timestamp goes through ToLocalTime; when false, through
		/// ToUniversalTime. MinValue fields are skipped so the unset marker is not shifted. The
		/// result depends on each value's Kind: ToLocalTime leaves Local values unchanged and
		/// treats Unspecified as UTC, while ToUniversalTime leaves Utc values unchanged and treats
		/// Unspecified as local.
		/// </summary>
		public void ConvertDates(bool local)
		{
			if(local)
			{
				if(this.SubmitTime != DateTime.MinValue)
					this.SubmitTime = this.SubmitTime.ToLocalTime();
				if(this.StartTime != DateTime.MinValue)
					this.StartTime = this.StartTime.ToLocalTime();
				if(this.StopTime != DateTime.MinValue)
					this.StopTime = this.StopTime.ToLocalTime();
				if(this.StartTimeScheduled != DateTime.MinValue)
					this.StartTimeScheduled = this.StartTimeScheduled.ToLocalTime();
				if(this.StopTimeScheduled != DateTime.MinValue)
					this.StopTimeScheduled = this.StopTimeScheduled.ToLocalTime();
				if(this.PauseTimeScheduled != DateTime.MinValue)
					this.PauseTimeScheduled = this.PauseTimeScheduled.ToLocalTime();
			}
			else
			{
				if(this.SubmitTime != DateTime.MinValue)
					this.SubmitTime = this.SubmitTime.ToUniversalTime();
				if(this.StartTime != DateTime.MinValue)
					this.StartTime = this.StartTime.ToUniversalTime();
				if(this.StopTime != DateTime.MinValue)
					this.StopTime = this.StopTime.ToUniversalTime();
				if(this.StartTimeScheduled != DateTime.MinValue)
					this.StartTimeScheduled = this.StartTimeScheduled.ToUniversalTime();
				if(this.StopTimeScheduled != DateTime.MinValue)
					this.StopTimeScheduled = this.StopTimeScheduled.ToUniversalTime();
				if(this.PauseTimeScheduled != DateTime.MinValue)
					this.PauseTimeScheduled = this.PauseTimeScheduled.ToUniversalTime();
			}
		}
	}
}
