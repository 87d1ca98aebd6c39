/*
 * Wraps a single combo box that lists activity subtypes and exposes the chosen one as a
 * SchemaSubType. Initialize uses the given subtype to choose between the appointment class and the
 * task class, fetches that class's subtypes through the shared request manager and adds one combo
 * item per entry.
 */
namespace SolvoTro
{
    using System.Windows.Forms;

    public class ActivitySubtypeCtrl : UserControl
    {
        #region Local variables

        private ComboBox comboBox;


        /// <summary>
        /// Taken from the shared instance when the control is constructed.
        /// </summary>
        Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public ActivitySubtypeCtrl()
        {
            InitializeComponent();
        }

        #endregion

        #region Public methods

        public bool IsAppointment(Mesa.MesaApiUi mesaApiUi, int activitySubType)
        {
            bool retVal = Mesa.MesaActivityWorker.ActivitySubTypeIsAppointmentType(mesaApiUi, activitySubType);
            return retVal;
        }

        #endregion

        #region Public Properties

        public MesaUtilities.SchemaSubType Value
        {
            // Returns SchemaSubType.Empty when nothing is selected; the setter selects the list
            // item equal to the value.
            get { return comboBox.SelectedItem == null ? MesaUtilities.SchemaSubType.Empty : (MesaUtilities.SchemaSubType)comboBox.SelectedItem;}
            set { comboBox.SelectedItem = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each call appends items without removing earlier ones. Each key is parsed into an id
        /// with -1 as the fallback, and every item is built as an Activity subtype in the Complete
        /// process state.
        /// </summary>
        public void Initialize(Mesa.MesaApiUi mesaApiUi, int subtype)
        {
            MesaUtilities.CBKeyValuePair[] retVal = null;

            int activitySubType = MesaUtilities.ActivityFields.ClassTask;

            if (IsAppointment(mesaApiUi, subtype))
            {
                activitySubType = MesaUtilities.ActivityFields.ClassAppointment;
            }

            retVal = _requestManager.GetSubTypesForObjectType((int)MesaUtilities.ObjectType.Activity, activitySubType, true);

            foreach (MesaUtilities.CBKeyValuePair s in retVal)
            {

                MesaUtilities.SchemaSubType subType = new MesaUtilities.SchemaSubType(MesaUtilities.MesaUtilsBase.ParseInteger(s.Key, -1), (int)MesaUtilities.ObjectType.Activity, s.Value, (int)MesaUtilities.ProcessState.Complete);

                comboBox.Items.Add(subType);
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // comboBox
            // 
            this.comboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBox.FormattingEnabled = true;
            this.comboBox.Location = new System.Drawing.Point(0, 0);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(157, 21);
            this.comboBox.TabIndex = 0;
            // 
            // ActivitySubtypeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox);
            this.Name = "ActivitySubtypeControl";
            this.Size = new System.Drawing.Size(157, 21);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
