using System;
using System.IO;

namespace MesaUtilities
{
    /// <summary>
    /// Information about email attachments.
    /// </summary>
    [Serializable]
    public class EmailAttachmentInfo : System.IEquatable<EmailAttachmentInfo>, System.IComparable<EmailAttachmentInfo>
    {
        private string _displayName = string.Empty;
        private string _fileName = string.Empty;
        private long _fileSize = 0;
        /// <summary>
        /// Sequential index in attachment collection, such as 1, 2, 3...
        /// </summary>
        private int _index = -1;
        private string _tempFilePath = string.Empty;
        private Guid _emailId = Guid.Empty;
        private string _cid = string.Empty;
        private bool _excluded = false;

        /// <summary>
        /// The name of the file displayed to user. Will show fileName if no display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if(!string.IsNullOrEmpty(_displayName))
                {
                    return _displayName;
                }
                else
                {
                    return _fileName;
                }
            }
            set { _displayName = value; }
        }
        /// <summary>
        /// User displayed file name. (includes filename with extension).
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        /// <summary>
        /// Client - used to display formatted file size.
        /// </summary>
        public long FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
        /// <summary>
        /// Index of the attachment in the email.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public string TempFilePath
        {
            get { return _tempFilePath; }
            set { _tempFilePath = value; }
        }

        /// <summary>
        /// Id of the email this attachment belongs to.
        /// </summary>
        public Guid EmailId
        {
            get { return _emailId; }
            set { _emailId = value; }
        }

        /// <summary>
        /// Content ID for an email image attachment.
        /// </summary>
        public string CID
        {
            get { return _cid; }
            set { _cid = value; }
        }

        /// <summary>
        /// True means the file is not uploaded.
        /// </summary>
        public bool Excluded
        {
            get { return _excluded; }
            set { _excluded = value; }
        }

        /// <summary>
        /// Error in trying to save email attachment to disk (client machine).
        /// </summary>
        public bool ErrorSaving { get; set; }

        public EmailAttachmentInfo()
        {
        }

        /// <summary>
        /// Copy constructor which copies everything by value except the binary data.
        /// </summary>
        /// <param name="copyFrom"></param>
        public EmailAttachmentInfo(EmailAttachmentInfo copyFrom)
        {
            if (copyFrom != null)
            {
                // EmailId and CID are not copied, so a copy has Guid.Empty and an empty CID.
                // DisplayName is read through its getter, so a blank display name copies the file
                // name.
                _displayName = copyFrom.DisplayName;
                _fileName = copyFrom.FileName;
                _fileSize = copyFrom.FileSize;
                _index = copyFrom.Index;
                _tempFilePath = copyFrom.TempFilePath;
                _excluded = copyFrom.Excluded;
            }
        }

        public CBEmailAttachmentInfo GetAttachmentInfo()
        {
            var info = new CBEmailAttachmentInfo();
            info.Index = this.Index;
            info.DisplayName = this.DisplayName;
            info.FileName = this.FileName;
            info.FileSize = this.FileSize;
            return info;
        }

        /// <summary>
        /// Gets the expected file name in the database and/or cb.ma6 file.
        /// </summary>
        /// <returns></returns>
        public string GetCbFileName()
        {
            string fileName = string.Empty;
            // Returns empty unless both an email id and a file name are set; otherwise the result
            // looks like "{guid}.2.report.pdf".
            if (_emailId != Guid.Empty && !string.IsNullOrEmpty(_fileName))
            {
                fileName = string.Format("{0}.{1}.{2}", _emailId, _index, _fileName);
            }
            return fileName;
        }

        /// <summary>
        /// Gets the exepcted file name in the zip.
        /// </summary>
        /// <returns></returns>
        public string GetCbFileNameNew()
        {
            // Only the index is used; the file name argument does not appear in the result. An
            // index of 2 gives "2.ma16".
            return string.Format("{0}.ma16", _index, _fileName);
        }

        /// <summary>
        /// Returns the full file path to save email attachment to hard drive.
        /// </summary>
        /// <returns></returns>
        public string GetTempFilePath()
        {
            // Returns empty when the file name has no extension. Path.GetTempFileName also creates
            // an empty .tmp file, which is left in the temp folder.
            string ext = Path.GetExtension(_fileName);
            if (!string.IsNullOrEmpty(ext))
            {
                string dir = Path.GetTempPath();
                string fileDisplayName = Path.GetFileNameWithoutExtension(Path.GetTempFileName());
                fileDisplayName = fileDisplayName + ext;
                return Path.Combine(dir, fileDisplayName);
            }
            return string.Empty;
        }

        public override string ToString()
        {
            if (_fileSize > 0)
            {
                // show the user a friendly file size
                long size = _fileSize;
                string type = "B";
                // Uses decimal units with integer division; 1500000 bytes shows as "1 MB" and 999
                // bytes as "999 B".
                if (_fileSize >= 1000000000)
                {
                    size = _fileSize / 1000000000;
                    type = "GB";
                }
                else if (_fileSize >= 1000000)
                {
                    size = _fileSize / 1000000;
                    type = "MB";
                }
                else if (_fileSize >= 1000)
                {
                    size = _fileSize / 1000;
                    type = "KB";
                }

                string excl = string.Empty;
                if (_excluded)
                {
                    excl = " (not uploaded)";
                }

                return string.Format("{0} ({1:N0} {2}){3}", this.DisplayName, size, type, excl);
            }
            return this.DisplayName;
        }




        public override bool Equals(object obj)
        {
            return Equals(obj as EmailAttachmentInfo);
        }

        public override int GetHashCode()
        {
            // This hash code is per reference and does not follow Equals, so equal attachments can
            // land in different hash buckets.
            return base.GetHashCode();
        }

        public bool Equals(EmailAttachmentInfo toCompare)
        {
            // Equality is not symmetric: only the other item's Index is checked for being unset,
            // so a.Equals(b) can differ from b.Equals(a).
            if (toCompare == null) return false;

            // FileSize and DisplayName are not used for equality check
            if (MesaUtilsBase.StringsAreEqual(toCompare.FileName, _fileName))
            {
                // compare indexes
                if (toCompare.Index < 0)
                {
                    // attachment doesn't have an index set, so match based on the FileName
                    return true;
                }
                else
                {
                    // check for index equality, as well
                    if (toCompare.Index == _index)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Included attachments sort before excluded ones, then by display name using culture-aware
        /// comparison; a null item sorts first.
        /// </summary>
        public int CompareTo(EmailAttachmentInfo toCompare)
        {
            if (toCompare == null)
                return 1;

            if (toCompare.Excluded == _excluded)
            {
                return string.Compare(this.DisplayName, toCompare.DisplayName);
            }
            else
            {
                if (_excluded)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }



    }
}
