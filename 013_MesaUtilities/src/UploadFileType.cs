/*
 * Kinds of uploaded file, covering import sources and mail attachments; every member except
 * Invalid has a display label.
 */
using System.ComponentModel;

namespace MesaUtilities
{
    public enum UploadFileType
    {
        /// <summary>
        /// Invalid is -1 and ACT is 0, so a field of this type left unset reads as ACT, not
        /// Invalid.
        /// </summary>
        Invalid = -1,
        [Description("ACT! 2005-2010 (v7-v12)")]
        ACT = 0,
        [Description("CSV")]
        CSV = 1,
        [Description("Attachments")]
        Attachment = 2,
        [Description("Goldmine 6.X")]
        GoldMine = 3,
        [Description("DBF")]
        DBF = 4,
        [Description("DBT")]
        DBT = 5,
        [Description("Goldmine Fields")]
        GoldMineFields = 6,
        [Description("E-mail Attachment")]
        MailAttachment = 7,
        [Description("Temporal E-mail Attachment")]
        TempMailAttachment = 8,
        [Description("MSG")]
        MSG = 9
    }
}
