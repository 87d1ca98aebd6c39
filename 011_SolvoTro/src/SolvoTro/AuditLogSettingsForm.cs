/*
 * Settings dialog where the user either keeps audit-log changes with no time limit or keeps them
 * for an amount of a chosen date unit, and can also clear all logs. The form only holds controls.
 * Its constructor creates an AuditLogSettingsPresenter over the form, and Initialize passes the
 * API object to that presenter. The presenter fills the unit list through LoadDateUnits and then
 * sets Amount, Units and UnlimitedTime. OK runs the presenter's Save, and the delete button runs
 * DeleteLogs, which calls back into ConfirmDeletion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    public partial class AuditLogSettingsForm : Form, IAuditLogSettingsView
    {
        private AuditLogSettingsPresenter _presenter;
        private int amount = 30;
        /// <summary>
        /// Last unit written through Units, kept so that LoadDateUnits can select it again after
        /// rebuilding the items; it is Days until a setter runs.
        /// </summary>
        private DateUnits units = DateUnits.Days;
        /// <summary>
        /// True while the item captions have their last character stripped, so each change between
        /// singular and plural edits the captions only once.
        /// </summary>
        private bool _isSingular = false;

        public AuditLogSettingsForm()
        {
            InitializeComponent();
            _presenter = new AuditLogSettingsPresenter(this);
        }

        public void Initialize(object mesaApi)
        {
            _presenter.Initialize(mesaApi);
        }

        #region IAuditLogSettingsView Members

        public int Amount
        {
            get
            {
                // Reads the editor's current value, with 0 as the fallback when it is not an
                // integer.
                return MesaUtilsBase.ParseInteger(numAmount.Value, 0);
            }
            set
            {
                this.amount = value;
                numAmount.Value = amount;
            }
        }

        public DateUnits Units
        {
            get
            {
                // Any value that is not a DateUnits, such as null when no item is selected, reads
                // as Days.
                return cboUnits.Value is DateUnits ? (DateUnits)cboUnits.Value : DateUnits.Days;
            }
            set
            {
                this.units = value;
                cboUnits.Value = units;
            }
        }

        public bool UnlimitedTime
        {
            get
            {
                return rbnAll.Checked;
            }
            set
            {
                if (value == true)
                {
                    rbnAll.Checked = true;
                }
                else
                {
                    rbnTimespan.Checked = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the dropdown with each enum value as the item value and its description as the
        /// caption. It then selects the cached unit again and sets the caption form for the current
        /// amount.
        /// </summary>
        public void LoadDateUnits(List<AuditLogCustomUnits> list)
        {
            cboUnits.BeginUpdate();
            cboUnits.Items.Clear();

            foreach (AuditLogCustomUnits item in list)
            {
                cboUnits.Items.Add(item.DateUnits, item.Description);
            }

            Units = units;
            UpdateDateUnitsText();

            cboUnits.EndUpdate();
        }

        public bool ConfirmDeletion()
        {
            return MesaUtils.ShowMsgBoxQuestionYesNo("Do you want to delete all tracking logs?", this) == DialogResult.Yes;
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Changes the captions only when the state flips. With plural captions, an amount of 30
        /// changes nothing. An amount of 1 turns "Days" into "Day", and a later 30 turns it back
        /// into "Days". Nothing happens while the list is empty.
        /// </summary>
        private void UpdateDateUnitsText()
        {
            if (cboUnits.Items.Count > 0)
            {
                int amount = this.Amount;

                if (amount == 1)
                {
                    if (!_isSingular)
                    {
                        _isSingular = true;
                        UpdateDateUnitsText(_isSingular);
                    }
                }
                else
                {
                    if (_isSingular)
                    {
                        _isSingular = false;
                        UpdateDateUnitsText(_isSingular);
                    }
                }
            }
        }

        /// <summary>
        /// Appends "s" to every caption, or removes the last character from every caption. The
        /// removing branch relies on the captions being plural at that moment, which the caller's
        /// _isSingular check ensures.
        /// </summary>
        private void UpdateDateUnitsText(bool setSingular)
        {
            cboUnits.BeginUpdate();

            for (int i = 0; i < cboUnits.Items.Count; i++)
            {
                Infragistics.Win.ValueListItem item = cboUnits.Items[i];
                string text = item.DisplayText;

                if (!setSingular)
                {
                    item.DisplayText = text + "s";
                }
                else
                {
                    item.DisplayText = text.Remove(text.Length - 1);
                }
            }

            cboUnits.EndUpdate();
        }

        private void OnOK(object sender, EventArgs e)
        {
            try
            {
                // The finally block restores the cursor even if Save throws.
                Cursor.Current = Cursors.WaitCursor;
                _presenter.Save();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void OnCancel(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnDeleteLogs(object sender, EventArgs e)
        {
            _presenter.DeleteLogs();
        }

        /// <summary>
        /// Runs on rbnAll's CheckedChanged, so the amount and unit inputs are enabled only while a
        /// time span is chosen.
        /// </summary>
        private void OnUnlimitedTimeChanged(object sender, EventArgs e)
        {
            numAmount.Enabled = !rbnAll.Checked;
            cboUnits.Enabled = numAmount.Enabled;
        }

        #endregion

        #region Dispose Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

    }
}
