/*
 * Posted form data for attachment uploads: the parent object, the upload type, the posted files,
 * resume text, a candidate flag and form field values. AttachmentDataFields keeps only the parent
 * and the fields. AttachmentDataMulti carries one AttachmentDataMultiFields per file instead of
 * one shared field array.
 */
using MesaUtilities;
using System.Collections.Generic;
using System.Web;

namespace Models
{
    public class AttachmentData
    {
        //attactment parent info
        public string linkedObject { get; set; }
        public int linkedType { get; set; }
        //file info
        public UploadFileType AttachmentType { get; set; }
        public IEnumerable<HttpPostedFileBase> fileupload { get; set; }
        public string resumeText { get; set; }
        public bool markAsCandidate { get; set; }
        // fields
        public CBFormField[] fields { get; set; }
    }

    public class AttachmentDataFields
    {
        //attactment parent info
        public string linkedObject { get; set; }
        public int linkedType { get; set; }
        // fields
        public CBFormField[] fields { get; set; }
    }

    public class AttachmentDataMulti
    {
        //attactment parent info
        public string linkedObject { get; set; }
        public int linkedType { get; set; }
        //file info
        public UploadFileType AttachmentType { get; set; }
        /// <summary>
        /// Nothing here checks that the number of posted files matches the number of EachFileFields
        /// entries.
        /// </summary>
        public IEnumerable<HttpPostedFileBase> fileupload { get; set; }
        public string resumeText { get; set; }
        public bool markAsCandidate { get; set; }
        // fields
        public AttachmentDataMultiFields[] EachFileFields { get; set; }
    }

    public class AttachmentDataMultiFields
    {
        // fields
        public CBFormField[] fields { get; set; }
    }
}
