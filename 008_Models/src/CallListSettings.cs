/*
 * Supplies the default column set for the call list grid. The constructor starts with an empty
 * Columns list. SetDefaultSettings fills the list only when it is empty, so it adds defaults to a
 * fresh instance and leaves a populated list untouched.
 */
using MesaUtilities;

namespace Models
{
	public class CallListSettings
	{
		public CbGridSettings CallListGridSettings { get; set; }

		public CallListSettings()
		{
			// Columns is set explicitly here so that the Count check in SetDefaultSettings does
			// not meet a null list on a fresh instance.
			CallListGridSettings = new CbGridSettings { Columns = new System.Collections.Generic.List<GridColumn>() };
		}

		internal void SetDefaultSettings()
		{
			if (CallListGridSettings.Columns.Count == 0)
			{
				// Each column is written out in full rather than copied from a template. Linkable
				// is true only for Name, the two phone columns and Current Employer, and the Width
				// values add up to 95%.
				CallListGridSettings.Columns = new System.Collections.Generic.List<GridColumn>
				{
					new GridColumn { FieldId = "100:1026,101:10101", Hide = "false", ItemType = 10101, Label = "Call List", LabelAlign = "left", Linkable = false, ValueAlign = "left", Width = "15%" },
					new GridColumn { FieldId = "100:10001,101:10101", Hide = "false", ItemType = 10101, Label = "Created By", LabelAlign = "left", Linkable = false, ValueAlign = "left", Width = "10%" },
					new GridColumn { FieldId = "101:10102", Hide = "false", ItemType = 10102, Label = "Name", LabelAlign = "left", Linkable = true, ValueAlign = "left", Width = "10%" },
					new GridColumn { FieldId = "4:1038,101:10102", Hide = "false", ItemType = 1038, Label = "Work Phone", LabelAlign = "left", Linkable = true, ValueAlign = "left", Width = "10%" },
					new GridColumn { FieldId = "4:1037,101:10102", Hide = "false", ItemType = 1037, Label = "Mobile Phone", LabelAlign = "left", Linkable = true, ValueAlign = "left", Width = "10%" },
					new GridColumn { FieldId = "101:10103", Hide = "false", ItemType = 10103, Label = "Status", LabelAlign = "left", Linkable = false, ValueAlign = "left", Width = "10%" },
					new GridColumn { FieldId = "53:1030,4:1023,101:10102", Hide = "false", ItemType = 1030, Label = "City", LabelAlign = "left", Linkable = false, ValueAlign = "left", Width = "15%" },
					new GridColumn { FieldId = "4:3602,101:10102", Hide = "false", ItemType = 3602, Label = "Current Employer", LabelAlign = "left", Linkable = true, ValueAlign = "left", Width = "15%" }
				};
			}
		}
	}
}
