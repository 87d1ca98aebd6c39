/*
 * Reads and writes the audit-log retention setting "AuditLogTrackTimeSpan" for the settings view,
 * and clears log entries. Initialize must run first: it stores the API object, fills the view's
 * unit list, and then loads the stored setting into the view. Save writes the view's choice back,
 * and DeleteLogs clears entries only after the view confirms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    class AuditLogSettingsPresenter
    {
        private MesaApiUi _mesaApiUi;
        private IAuditLogSettingsView _view;

        public AuditLogSettingsPresenter(IAuditLogSettingsView view)
        {
            _view = view;
        }

        public void Initialize(object mesaApi)
        {
            // Expects a MesaApiUi; the as-cast gives null for any other object, and every later
            // server call uses this field.
            _mesaApiUi = mesaApi as MesaApiUi;
            LoadUnits();
            ReadTimeSpan();
        }

        private void ReadTimeSpan()
        {
            string amount = _mesaApiUi.GetServerSetting("AuditLogTrackTimeSpan", out string units, out string _);

            _view.Amount = MesaUtilsBase.ParseInteger(amount, 0);
            _view.Units = MesaUtilsBase.ParseEnumerator<DateUnits>(units, DateUnits.None);
            // An amount of 0, including a value that does not parse, means unlimited. In that case
            // the view shows 1 Years instead of 0.
            _view.UnlimitedTime = (_view.Amount == 0);

            if (_view.UnlimitedTime)
            {
                //Use 1 year as a sane default
                _view.Amount = 1;
                _view.Units = DateUnits.Years;
            }
        }

        public void Save()
        {
            if (_view.UnlimitedTime)
            {
                _mesaApiUi.SetServerSetting("AuditLogTrackTimeSpan", string.Empty, string.Empty, string.Empty);
            }
            else
            {
                // The cutoff is now minus the amount in the chosen unit; for example, 30 Days
                // gives the moment 30 days ago.
                DateTime deleteBeforeDate = MesaUtils.AddToDate(DateTime.Now, -_view.Amount, _view.Units);
                _mesaApiUi.AuditLogClearLog(deleteBeforeDate); //Need to delete before save, because AuditLogClearLog will overwrite the settings

                // Units are stored as the enum's integer value, not as its name.
                int units = (int)_view.Units;

                _mesaApiUi.SetServerSetting("AuditLogTrackTimeSpan", _view.Amount.ToString(),
                    units.ToString(), string.Empty);
            }
        }

        public void DeleteLogs()
        {
            // Nothing is cleared unless the view's confirmation returns true.
            bool confirm = _view.ConfirmDeletion();

            if (confirm)
            {
                _mesaApiUi.AuditLogClearLog(DateTime.MinValue);
            }
        }

        private void LoadUnits()
        {
            // The descriptions are plural because the form's caption toggle starts from plural
            // text; the order here is the dropdown order.
            List<AuditLogCustomUnits> list = new List<AuditLogCustomUnits>();
            list.AddRange(new AuditLogCustomUnits[]
                {
                    new AuditLogCustomUnits(DateUnits.Days, "Days"),
                    new AuditLogCustomUnits(DateUnits.Weeks, "Weeks"),
                    new AuditLogCustomUnits(DateUnits.Months, "Months"),
                    new AuditLogCustomUnits(DateUnits.Quarters, "Quarters"),
                    new AuditLogCustomUnits(DateUnits.Years, "Years")
                });

            _view.LoadDateUnits(list);
        }
    }

    public class AuditLogCustomUnits
    {
        public AuditLogCustomUnits(DateUnits dateUnits, string description)
        {
            this.DateUnits = dateUnits;
            this.Description = description;
        }

        public string Description { get; set; }
        public DateUnits DateUnits { get; set; }
    }
}
