/*
 * Shows one batch job's details in read-only field controls and lists its per-item status in a
 * grid. Each time the host reports loaded data, DataLoaded rebuilds the grid from an XML string
 * read from the controller, whose first table becomes the grid's data source. Binding raises the
 * grid's layout and row events: the first layout event sizes, wraps or hides known columns, and
 * each row event sets a row-selector icon from that row's ObjectType. The doneOnce flag is the
 * only state kept between these calls.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro
{
	public class Plugin_Batch : Mesa.WinViewBase
	{
		#region Designer Code

		private Infragistics.Win.UltraWinGrid.UltraGrid ultraGridStatus;
		private Mesa.FieldLabel ultraLblBatch_Description;
		private Mesa.FieldLabel ultraLblBatch_JobType;
		private Mesa.FieldLabel ultraLblBatch_Processed;
		private Mesa.FieldLabel ultraLblBatch_UserthatStoppedJob;
		private Mesa.FieldLabel ultraLblBatch_MaximumTime;
		private Mesa.FieldLabel ultraLblBatch_ErrorText;
		private Mesa.FieldLabel ultraLblBatch_StartDate;
		private Mesa.FieldLabel ultraLblBatch_Stop;
		private Mesa.FieldLabel ultraLblBatch_ScheduledEnd;
		private Mesa.FieldLabel ultraLblBatch_ScheduledStart;
		private Mesa.FieldLabel ultraLblBatch_Submitted;
		private Mesa.FieldLabel ultraLblBatch_TotalCount;
		/// <summary>
		/// Every field control is created with Enabled set to false in InitializeComponent, so the
		/// view displays batch values without accepting input.
		/// </summary>
		private Mesa.CBFieldControl txtErrorText;
		private Mesa.CBFieldControl txtJobType;
		private Mesa.CBFieldControl ultraTxtName;
		private Mesa.CBFieldControl txtProcessedCount;
		private Mesa.CBFieldControl txtMesaUserIdThatStoppedJob;
		private Mesa.CBFieldControl txtTotalCount;
		private Mesa.CBFieldControl txtMaximumTimeToRun;
		private Mesa.CBFieldControl dtStartTime;
		private Mesa.CBFieldControl dtSubmitTime;
		private Mesa.CBFieldControl dtStartTimeScheduled;
		private Mesa.CBFieldControl dtStopTimeScheduled;
		private Mesa.CBFieldControl dtStopTime;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            this.ultraGridStatus = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraLblBatch_Description = new Mesa.FieldLabel();
            this.ultraLblBatch_JobType = new Mesa.FieldLabel();
            this.ultraLblBatch_Processed = new Mesa.FieldLabel();
            this.ultraLblBatch_UserthatStoppedJob = new Mesa.FieldLabel();
            this.ultraLblBatch_MaximumTime = new Mesa.FieldLabel();
            this.ultraLblBatch_ErrorText = new Mesa.FieldLabel();
            this.ultraLblBatch_StartDate = new Mesa.FieldLabel();
            this.ultraLblBatch_Stop = new Mesa.FieldLabel();
            this.ultraLblBatch_ScheduledEnd = new Mesa.FieldLabel();
            this.ultraLblBatch_ScheduledStart = new Mesa.FieldLabel();
            this.ultraLblBatch_Submitted = new Mesa.FieldLabel();
            this.ultraLblBatch_TotalCount = new Mesa.FieldLabel();
            this.txtErrorText = new Mesa.CBFieldControl();
            this.txtTotalCount = new Mesa.CBFieldControl();
            this.txtMaximumTimeToRun = new Mesa.CBFieldControl();
            this.txtMesaUserIdThatStoppedJob = new Mesa.CBFieldControl();
            this.txtProcessedCount = new Mesa.CBFieldControl();
            this.txtJobType = new Mesa.CBFieldControl();
            this.ultraTxtName = new Mesa.CBFieldControl();
            this.dtStartTime = new Mesa.CBFieldControl();
            this.dtSubmitTime = new Mesa.CBFieldControl();
            this.dtStartTimeScheduled = new Mesa.CBFieldControl();
            this.dtStopTimeScheduled = new Mesa.CBFieldControl();
            this.dtStopTime = new Mesa.CBFieldControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraGridStatus
            // 
            this.ultraGridStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraGridStatus.Cursor = System.Windows.Forms.Cursors.Default;
            appearance48.BackColor = System.Drawing.SystemColors.Window;
            appearance48.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(150)))), ((int)(((byte)(223)))));
            this.ultraGridStatus.DisplayLayout.Appearance = appearance48;
            ultraGridBand1.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFree;
            ultraGridBand1.Override.RowSizingAutoMaxLines = 10;
            this.ultraGridStatus.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGridStatus.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dashed;
            this.ultraGridStatus.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance42.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance42.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance42.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance42.BorderColor = System.Drawing.SystemColors.Window;
            this.ultraGridStatus.DisplayLayout.GroupByBox.Appearance = appearance42;
            appearance34.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ultraGridStatus.DisplayLayout.GroupByBox.BandLabelAppearance = appearance34;
            this.ultraGridStatus.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Dashed;
            this.ultraGridStatus.DisplayLayout.GroupByBox.Hidden = true;
            appearance46.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance46.BackColor2 = System.Drawing.SystemColors.Control;
            appearance46.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance46.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ultraGridStatus.DisplayLayout.GroupByBox.PromptAppearance = appearance46;
            this.ultraGridStatus.DisplayLayout.MaxColScrollRegions = 1;
            this.ultraGridStatus.DisplayLayout.MaxRowScrollRegions = 1;
            appearance39.BackColor = System.Drawing.SystemColors.Window;
            appearance39.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ultraGridStatus.DisplayLayout.Override.ActiveCellAppearance = appearance39;
            appearance44.BackColor = System.Drawing.SystemColors.Highlight;
            appearance44.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ultraGridStatus.DisplayLayout.Override.ActiveRowAppearance = appearance44;
            this.ultraGridStatus.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ultraGridStatus.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ultraGridStatus.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance18.BackColor = System.Drawing.SystemColors.Window;
            this.ultraGridStatus.DisplayLayout.Override.CardAreaAppearance = appearance18;
            appearance15.BorderColor = System.Drawing.Color.Silver;
            appearance15.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ultraGridStatus.DisplayLayout.Override.CellAppearance = appearance15;
            this.ultraGridStatus.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ultraGridStatus.DisplayLayout.Override.CellPadding = 0;
            appearance16.BackColor = System.Drawing.SystemColors.Control;
            appearance16.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance16.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance16.BorderColor = System.Drawing.SystemColors.Window;
            this.ultraGridStatus.DisplayLayout.Override.GroupByRowAppearance = appearance16;
            appearance29.TextHAlignAsString = "Left";
            this.ultraGridStatus.DisplayLayout.Override.HeaderAppearance = appearance29;
            this.ultraGridStatus.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ultraGridStatus.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.Color.Silver;
            this.ultraGridStatus.DisplayLayout.Override.RowAppearance = appearance13;
            appearance37.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ultraGridStatus.DisplayLayout.Override.TemplateAddRowAppearance = appearance37;
            this.ultraGridStatus.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ultraGridStatus.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ultraGridStatus.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ultraGridStatus.Location = new System.Drawing.Point(25, 195);
            this.ultraGridStatus.Name = "ultraGridStatus";
            this.ultraGridStatus.Size = new System.Drawing.Size(562, 306);
            this.ultraGridStatus.TabIndex = 24;
            this.ultraGridStatus.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ultraGridStatus_InitializeRow);
            this.ultraGridStatus.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ultraGridStatus_InitializeLayout);
            // 
            // ultraLblBatch_Description
            // 
            this.ultraLblBatch_Description.ItemType = 1026;
            this.ultraLblBatch_Description.Location = new System.Drawing.Point(25, 10);
            this.ultraLblBatch_Description.Name = "ultraLblBatch_Description";
            this.ultraLblBatch_Description.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_Description.TabIndex = 0;
            this.ultraLblBatch_Description.TabStop = false;
            this.ultraLblBatch_Description.Text = "Description";
            this.ultraLblBatch_Description.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_JobType
            // 
            this.ultraLblBatch_JobType.ItemType = 1471;
            this.ultraLblBatch_JobType.Location = new System.Drawing.Point(25, 37);
            this.ultraLblBatch_JobType.Name = "ultraLblBatch_JobType";
            this.ultraLblBatch_JobType.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_JobType.TabIndex = 2;
            this.ultraLblBatch_JobType.TabStop = false;
            this.ultraLblBatch_JobType.Text = "Job Type";
            this.ultraLblBatch_JobType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_Processed
            // 
            this.ultraLblBatch_Processed.ItemType = 1481;
            this.ultraLblBatch_Processed.Location = new System.Drawing.Point(25, 64);
            this.ultraLblBatch_Processed.Name = "ultraLblBatch_Processed";
            this.ultraLblBatch_Processed.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_Processed.TabIndex = 4;
            this.ultraLblBatch_Processed.TabStop = false;
            this.ultraLblBatch_Processed.Text = "Processed";
            this.ultraLblBatch_Processed.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_UserthatStoppedJob
            // 
            this.ultraLblBatch_UserthatStoppedJob.ItemType = 1479;
            this.ultraLblBatch_UserthatStoppedJob.Location = new System.Drawing.Point(25, 91);
            this.ultraLblBatch_UserthatStoppedJob.Name = "ultraLblBatch_UserthatStoppedJob";
            this.ultraLblBatch_UserthatStoppedJob.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_UserthatStoppedJob.TabIndex = 6;
            this.ultraLblBatch_UserthatStoppedJob.TabStop = false;
            this.ultraLblBatch_UserthatStoppedJob.Text = "User Stopped";
            this.ultraLblBatch_UserthatStoppedJob.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_MaximumTime
            // 
            this.ultraLblBatch_MaximumTime.ItemType = 1477;
            this.ultraLblBatch_MaximumTime.Location = new System.Drawing.Point(25, 118);
            this.ultraLblBatch_MaximumTime.Name = "ultraLblBatch_MaximumTime";
            this.ultraLblBatch_MaximumTime.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_MaximumTime.TabIndex = 8;
            this.ultraLblBatch_MaximumTime.TabStop = false;
            this.ultraLblBatch_MaximumTime.Text = "Maximum Time";
            this.ultraLblBatch_MaximumTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_ErrorText
            // 
            this.ultraLblBatch_ErrorText.ItemType = 1482;
            this.ultraLblBatch_ErrorText.Location = new System.Drawing.Point(25, 145);
            this.ultraLblBatch_ErrorText.Name = "ultraLblBatch_ErrorText";
            this.ultraLblBatch_ErrorText.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_ErrorText.TabIndex = 22;
            this.ultraLblBatch_ErrorText.TabStop = false;
            this.ultraLblBatch_ErrorText.Text = "Error Text";
            this.ultraLblBatch_ErrorText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_StartDate
            // 
            this.ultraLblBatch_StartDate.ItemType = 1473;
            this.ultraLblBatch_StartDate.Location = new System.Drawing.Point(310, 10);
            this.ultraLblBatch_StartDate.Name = "ultraLblBatch_StartDate";
            this.ultraLblBatch_StartDate.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_StartDate.TabIndex = 12;
            this.ultraLblBatch_StartDate.TabStop = false;
            this.ultraLblBatch_StartDate.Text = "Start Date";
            this.ultraLblBatch_StartDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_Stop
            // 
            this.ultraLblBatch_Stop.ItemType = 1474;
            this.ultraLblBatch_Stop.Location = new System.Drawing.Point(310, 37);
            this.ultraLblBatch_Stop.Name = "ultraLblBatch_Stop";
            this.ultraLblBatch_Stop.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_Stop.TabIndex = 14;
            this.ultraLblBatch_Stop.TabStop = false;
            this.ultraLblBatch_Stop.Text = "Stop";
            this.ultraLblBatch_Stop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_ScheduledEnd
            // 
            this.ultraLblBatch_ScheduledEnd.ItemType = 1475;
            this.ultraLblBatch_ScheduledEnd.Location = new System.Drawing.Point(310, 91);
            this.ultraLblBatch_ScheduledEnd.Name = "ultraLblBatch_ScheduledEnd";
            this.ultraLblBatch_ScheduledEnd.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_ScheduledEnd.TabIndex = 18;
            this.ultraLblBatch_ScheduledEnd.TabStop = false;
            this.ultraLblBatch_ScheduledEnd.Text = "Scheduled End";
            this.ultraLblBatch_ScheduledEnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_ScheduledStart
            // 
            this.ultraLblBatch_ScheduledStart.ItemType = 1476;
            this.ultraLblBatch_ScheduledStart.Location = new System.Drawing.Point(310, 64);
            this.ultraLblBatch_ScheduledStart.Name = "ultraLblBatch_ScheduledStart";
            this.ultraLblBatch_ScheduledStart.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_ScheduledStart.TabIndex = 16;
            this.ultraLblBatch_ScheduledStart.TabStop = false;
            this.ultraLblBatch_ScheduledStart.Text = "Scheduled Start";
            this.ultraLblBatch_ScheduledStart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_Submitted
            // 
            this.ultraLblBatch_Submitted.ItemType = 1472;
            this.ultraLblBatch_Submitted.Location = new System.Drawing.Point(310, 118);
            this.ultraLblBatch_Submitted.Name = "ultraLblBatch_Submitted";
            this.ultraLblBatch_Submitted.Size = new System.Drawing.Size(90, 21);
            this.ultraLblBatch_Submitted.TabIndex = 20;
            this.ultraLblBatch_Submitted.TabStop = false;
            this.ultraLblBatch_Submitted.Text = "Submitted";
            this.ultraLblBatch_Submitted.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLblBatch_TotalCount
            // 
            this.ultraLblBatch_TotalCount.ItemType = 1480;
            this.ultraLblBatch_TotalCount.Location = new System.Drawing.Point(180, 118);
            this.ultraLblBatch_TotalCount.Name = "ultraLblBatch_TotalCount";
            this.ultraLblBatch_TotalCount.Size = new System.Drawing.Size(71, 21);
            this.ultraLblBatch_TotalCount.TabIndex = 10;
            this.ultraLblBatch_TotalCount.TabStop = false;
            this.ultraLblBatch_TotalCount.Text = "Total Count";
            this.ultraLblBatch_TotalCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtErrorText
            // 
            this.txtErrorText.ControlType = MesaUtilities.FieldType.Memo;
            this.txtErrorText.Enabled = false;
            this.txtErrorText.Location = new System.Drawing.Point(121, 145);
            this.txtErrorText.Name = "txtErrorText";
            this.txtErrorText.Size = new System.Drawing.Size(466, 44);
            this.txtErrorText.TabIndex = 23;
            // 
            // txtTotalCount
            // 
            this.txtTotalCount.DecimalPlaces = 0;
            this.txtTotalCount.Enabled = false;
            this.txtTotalCount.Location = new System.Drawing.Point(257, 118);
            this.txtTotalCount.Name = "txtTotalCount";
            this.txtTotalCount.Size = new System.Drawing.Size(47, 21);
            this.txtTotalCount.TabIndex = 11;
            // 
            // txtMaximumTimeToRun
            // 
            this.txtMaximumTimeToRun.DecimalPlaces = 0;
            this.txtMaximumTimeToRun.Enabled = false;
            this.txtMaximumTimeToRun.Location = new System.Drawing.Point(121, 118);
            this.txtMaximumTimeToRun.Name = "txtMaximumTimeToRun";
            this.txtMaximumTimeToRun.Size = new System.Drawing.Size(53, 21);
            this.txtMaximumTimeToRun.TabIndex = 9;
            // 
            // txtMesaUserIdThatStoppedJob
            // 
            this.txtMesaUserIdThatStoppedJob.Enabled = false;
            this.txtMesaUserIdThatStoppedJob.Location = new System.Drawing.Point(121, 91);
            this.txtMesaUserIdThatStoppedJob.Name = "txtMesaUserIdThatStoppedJob";
            this.txtMesaUserIdThatStoppedJob.Size = new System.Drawing.Size(183, 21);
            this.txtMesaUserIdThatStoppedJob.TabIndex = 7;
            // 
            // txtProcessedCount
            // 
            this.txtProcessedCount.DecimalPlaces = 0;
            this.txtProcessedCount.Enabled = false;
            this.txtProcessedCount.Location = new System.Drawing.Point(121, 64);
            this.txtProcessedCount.Name = "txtProcessedCount";
            this.txtProcessedCount.Size = new System.Drawing.Size(183, 21);
            this.txtProcessedCount.TabIndex = 5;
            // 
            // txtJobType
            // 
            this.txtJobType.Enabled = false;
            this.txtJobType.Location = new System.Drawing.Point(121, 37);
            this.txtJobType.Name = "txtJobType";
            this.txtJobType.Size = new System.Drawing.Size(183, 21);
            this.txtJobType.TabIndex = 3;
            // 
            // ultraTxtName
            // 
            this.ultraTxtName.Enabled = false;
            this.ultraTxtName.Location = new System.Drawing.Point(121, 10);
            this.ultraTxtName.Name = "ultraTxtName";
            this.ultraTxtName.Size = new System.Drawing.Size(183, 21);
            this.ultraTxtName.TabIndex = 1;
            // 
            // dtStartTime
            // 
            this.dtStartTime.BackColor = System.Drawing.SystemColors.Window;
            this.dtStartTime.Enabled = false;
            this.dtStartTime.Location = new System.Drawing.Point(406, 10);
            this.dtStartTime.Name = "dtStartTime";
            this.dtStartTime.Size = new System.Drawing.Size(181, 21);
            this.dtStartTime.TabIndex = 13;
            // 
            // dtSubmitTime
            // 
            this.dtSubmitTime.BackColor = System.Drawing.SystemColors.Window;
            this.dtSubmitTime.Enabled = false;
            this.dtSubmitTime.Location = new System.Drawing.Point(406, 118);
            this.dtSubmitTime.Name = "dtSubmitTime";
            this.dtSubmitTime.Size = new System.Drawing.Size(181, 21);
            this.dtSubmitTime.TabIndex = 21;
            // 
            // dtStartTimeScheduled
            // 
            this.dtStartTimeScheduled.BackColor = System.Drawing.SystemColors.Window;
            this.dtStartTimeScheduled.Enabled = false;
            this.dtStartTimeScheduled.Location = new System.Drawing.Point(406, 64);
            this.dtStartTimeScheduled.Name = "dtStartTimeScheduled";
            this.dtStartTimeScheduled.Size = new System.Drawing.Size(181, 21);
            this.dtStartTimeScheduled.TabIndex = 19;
            // 
            // dtStopTimeScheduled
            // 
            this.dtStopTimeScheduled.BackColor = System.Drawing.SystemColors.Window;
            this.dtStopTimeScheduled.Enabled = false;
            this.dtStopTimeScheduled.Location = new System.Drawing.Point(406, 91);
            this.dtStopTimeScheduled.Name = "dtStopTimeScheduled";
            this.dtStopTimeScheduled.Size = new System.Drawing.Size(181, 21);
            this.dtStopTimeScheduled.TabIndex = 17;
            // 
            // dtStopTime
            // 
            this.dtStopTime.BackColor = System.Drawing.SystemColors.Window;
            this.dtStopTime.Enabled = false;
            this.dtStopTime.Location = new System.Drawing.Point(406, 37);
            this.dtStopTime.Name = "dtStopTime";
            this.dtStopTime.Size = new System.Drawing.Size(181, 21);
            this.dtStopTime.TabIndex = 15;
            // 
            // Plugin_Batch
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.dtSubmitTime);
            this.Controls.Add(this.dtStartTimeScheduled);
            this.Controls.Add(this.dtStopTimeScheduled);
            this.Controls.Add(this.dtStopTime);
            this.Controls.Add(this.dtStartTime);
            this.Controls.Add(this.ultraLblBatch_Description);
            this.Controls.Add(this.ultraLblBatch_Submitted);
            this.Controls.Add(this.txtTotalCount);
            this.Controls.Add(this.ultraLblBatch_ScheduledStart);
            this.Controls.Add(this.txtMaximumTimeToRun);
            this.Controls.Add(this.ultraLblBatch_ScheduledEnd);
            this.Controls.Add(this.txtMesaUserIdThatStoppedJob);
            this.Controls.Add(this.ultraLblBatch_Stop);
            this.Controls.Add(this.txtProcessedCount);
            this.Controls.Add(this.ultraLblBatch_StartDate);
            this.Controls.Add(this.txtJobType);
            this.Controls.Add(this.txtErrorText);
            this.Controls.Add(this.ultraTxtName);
            this.Controls.Add(this.ultraLblBatch_Processed);
            this.Controls.Add(this.ultraLblBatch_UserthatStoppedJob);
            this.Controls.Add(this.ultraLblBatch_TotalCount);
            this.Controls.Add(this.ultraLblBatch_MaximumTime);
            this.Controls.Add(this.ultraLblBatch_JobType);
            this.Controls.Add(this.ultraLblBatch_ErrorText);
            this.Controls.Add(this.ultraGridStatus);
            this.Name = "Plugin_Batch";
            this.Size = new System.Drawing.Size(599, 504);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridStatus)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#endregion

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set by the first InitializeLayout and never cleared, so the column adjustments there run
		/// once for the life of this view.
		/// </summary>
		private bool doneOnce = false;

		public Plugin_Batch()
		{
			InitializeComponent();
		}

		#region Mesa.WinViewBase Overrides

		/// <summary>
		/// The base implementation runs first, then the status grid is rebuilt, so the grid is
		/// refreshed on every load.
		/// </summary>
		public override void DataLoaded()
		{
			base.DataLoaded();
			LoadBatchStatus();
		}

		#endregion

        private void LoadBatchStatus()
        {
            // The controller value is read as a string and converted from XML into a DataSet; only
            // table 0 is ever shown.
            string statusString = MesaUtilities.MesaUtilsBase.ParseString(Controller.GetValue(1484));
            DataSet ds = MesaUtilities.MesaUtilsBase.XmlToDataSet(statusString);

            if (MesaUtilities.MesaUtilsBase.DSHasTableAndRowCount(ds, 0,1))
            {
                DataTable dt = ds.Tables[0];
                ultraGridStatus.DataSource = dt;
                ultraGridStatus.Text = dt.TableName;
            }
            else
            {
                // When the check fails the grid is unbound and its text emptied, so rows from an
                // earlier load do not linger.
                ultraGridStatus.Text = string.Empty;
                ultraGridStatus.DataSource = null;
            }
            //clear active row
            ultraGridStatus.ActiveRow = null;
        }

        private void ultraGridStatus_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {

            if (doneOnce)
                return;
            doneOnce = true;
            try
            {
                // Layout is resumed in the finally block, so an exception from a column lookup
                // cannot leave the grid suspended.
                ultraGridStatus.SuspendLayout();

                e.Layout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFree;
                e.Layout.Override.RowSizingAutoMaxLines = 10;

                Infragistics.Win.UltraWinGrid.UltraGridBand band = e.Layout.Bands[0];
                // The XML decides which columns exist, so each column is changed only if the bound
                // table has it and is skipped otherwise.
                string colName = "Successful";
                if (band.Columns.Exists(colName))
                {
                    band.Columns[colName].Width = 20;
                }

                colName = "Sent";
                if (band.Columns.Exists(colName))
                {
                    band.Columns[colName].Width = 30;
                }

                colName = "Address";
                if (band.Columns.Exists(colName))
                {
                    band.Columns[colName].Width = 50;
                }

                colName = "Status";
                if (band.Columns.Exists(colName))
                {
                    band.Columns[colName].CellMultiLine = Infragistics.Win.DefaultableBoolean.True;
                }

                colName = "ObjectType";
                if (band.Columns.Exists(colName))
                {
                    // ObjectType stays in the data because the row icons are chosen from it, but
                    // it is not displayed.
                    band.Columns[colName].Hidden = true;
                }
                ultraGridStatus.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            }
            finally
            {
                ultraGridStatus.ResumeLayout();
            }
        }

        private void ultraGridStatus_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            if (e.Row.Cells.Exists("ObjectType"))
            {
                // A value of zero or below, including the fallback 0 passed here, leaves the row
                // selector without an image.
                int type = MesaUtilities.MesaUtilsBase.ParseInteger(e.Row.Cells["ObjectType"].Value, 0);
                if (type > 0)
                {
                    e.Row.RowSelectorAppearance.Image = MesaApiUi.ImageManager.GetImage(type, MesaUtilities.ImageSize.Sixteen);
                }
            }
        }
    }
}
