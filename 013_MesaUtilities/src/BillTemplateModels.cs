/*
 * Plain data shapes for bill templates. One settings object, marked with SettingsDataObject, pairs
 * an InvoiceView value with a list of template rows. The Table attribute maps each template row to
 * the BillTemplateSettings table. A slimmer list model carries only id, Name and IsProtected.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace MesaUtilities
{
    [SettingsDataObject]
    public class BillTemplateSystemSettings
    {
        [SettingData("InvoiceView")]
        public string InvoiceView { get; set; }

        public List<BillTemplateSetting> SettingsList { get; set; }
    }

    [Table("BillTemplateSettings")]
    public class BillTemplateSetting : EntityFramework.IEntityObject
    {
        public int id { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        public bool IsProtected { get; set; }
        public bool IsHidden { get; set; }
    }

    public class BillTemplateListModel
    {
        public int id { get; set; }
        public string Name { get; set; }
        public bool IsProtected { get; set; }
    }
}
