using System.Collections.Generic;

namespace Models
{
    public partial class PrintObjectModel
    {
        /// <summary>
        /// Builds one print field per chosen field id, in the chosen order; the caller that reads
        /// the object fills in each field's label and value.
        /// </summary>
        private void loadFieldValues()
        {
            fields = new List<PrintField>();
            foreach (int fieldId in fieldIds)
            {
                fields.Add(new PrintField { FieldId = fieldId.ToString() });
            }
        }
    }
}
