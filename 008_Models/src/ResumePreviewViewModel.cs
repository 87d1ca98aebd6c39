/*
 * Resume preview data. The attachment id and delete flag are nullable, so unset differs from empty
 * or false.
 */
using System;

namespace Models
{
    public class ResumePreviewViewModel
    {
        public string title { get; set; }
        public string resumeText { get; set; }
        public Guid? cleanResume_AttachmentId { get; set; }
        public string cleanResume_ContentType { get; set; }
        public bool? toDelete { get; set; }
    }
}
