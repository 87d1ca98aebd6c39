/*
 * Carries file explorer requests and responses through Json.NET under short lowercase keys. The
 * request model holds source and target as URL-encoded paths or comma-separated lists of them. It
 * decodes them anew on each read through the helper. The file model describes one entry sent back
 * to the client, and ShouldSerialize methods leave out branch counts, folder and status when they
 * are empty. The helper encodes slash-separated paths one segment at a time, decodes them with
 * HttpUtility.UrlDecode, and maps extensions to icon type names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace ZenreZo.Models
{
    public class FileExplorerViewModel
    {
        [JsonProperty(PropertyName = "action")]
        public string Action { get; set; }
        [JsonProperty(PropertyName = "source")]
        public string Source { get; set; }                  //Can be an encoded path or a comma-separated list of encoded paths
        /// <summary>
        /// Decodes the whole string at once, so a list keeps its commas and any encoded %2C becomes
        /// indistinguishable from a separator; use SourceList for separate paths.
        /// </summary>
        public string SourceDecoded { get { return FileExplorerViewModelHelper.DecodeVirtualPath(Source); } }
        /// <summary>
        /// Computed on every access, so each read builds and returns a new list.
        /// </summary>
        public List<string> SourceList { get { return GetPathList(Source); } }
        [JsonProperty(PropertyName = "target")]
        public string Target { get; set; }                  //Can be an encoded path or a comma-separated list of encoded paths
        public string TargetDecoded { get { return FileExplorerViewModelHelper.DecodeVirtualPath(Target); } }
        public List<string> TargetList { get { return GetPathList(Target); } }
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }
        [JsonProperty(PropertyName = "upload")]
        public HttpPostedFileBase Upload { get; set; }

        /// <summary>
        /// Splits on raw commas before decoding, so a comma encoded as %2C stays inside its name:
        /// "a%2Cb,c" yields ["a,b", "c"]. Null or empty input yields an empty list, never null, and
        /// a single entry gives the same result as the general branch.
        /// </summary>
        private static List<string> GetPathList(string pathListString)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(pathListString))
            {
                return result;
            }
            if (pathListString.Split(',').Length == 1)
            {
                result.Add(FileExplorerViewModelHelper.DecodeVirtualPath(pathListString));
            }
            else
            {
                result.AddRange(pathListString.Split(',').Select(FileExplorerViewModelHelper.DecodeVirtualPath));
            }
            return result;
        }
    }

    public class FileExplorerFileViewModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }
        [JsonProperty(PropertyName = "objectid")]
        public string ObjectId { get; set; }
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }                       //File or directory name
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
        [JsonProperty(PropertyName = "date")]
        public long Date { get; set; }
        [JsonProperty(PropertyName = "size")]
        public long Size { get; set; }
        [JsonProperty(PropertyName = "parent")]
        public string Parent { get; set; }
        [JsonProperty(PropertyName = "folder")]
        public string Folder { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "restricted")]
        public bool IsRestricted { get; set; }
        [JsonProperty(PropertyName = "locktoken")]
        public string LockToken { get; set; }
        [JsonProperty(PropertyName = "lockname")]
        public string LockedByName { get; set; }
        [JsonProperty(PropertyName = "lockdate")]
        public long LockExpirationDate { get; set; }
        [JsonProperty(PropertyName = "canunlock")]
        public bool CanUnlock { get; set; }
        [JsonProperty(PropertyName = "webix_branch")]
        public int? Branch { get; set; }                        //Serialized only when it has a value
        [JsonProperty(PropertyName = "webix_child_branch")]
        public int? ChildBranch { get; set; }                   //Serialized only when it has a value

        /// <summary>
        /// Json.NET calls ShouldSerialize&lt;Property&gt; methods by convention, so returning false
        /// here leaves the key out of the output instead of writing null.
        /// </summary>
        public bool ShouldSerializeBranch()
        {
            return Branch.HasValue;
        }

        public bool ShouldSerializeChildBranch()
        {
            return ChildBranch.HasValue;
        }

        /// <summary>
        /// Leaves out null or empty folder names rather than writing an empty string.
        /// </summary>
        public bool ShouldSerializeFolder()
        {
            return !string.IsNullOrEmpty(Folder);
        }

        public bool ShouldSerializeStatus()
        {
            return !string.IsNullOrEmpty(Status);
        }
    }

    public class FileExplorerViewModelHelper
    {
        /// <summary>
        /// Escapes each slash-separated segment with Uri.EscapeDataString and rejoins them, so the
        /// separators survive while spaces, commas and plus signs are percent-encoded: "My
        /// Docs/a,b+c.txt" becomes "My%20Docs/a%2Cb%2Bc.txt". Null or empty input is returned
        /// unchanged.
        /// </summary>
        public static string EncodeVirtualPath(string decodedPath)
        {
            if (string.IsNullOrEmpty(decodedPath))
            {
                return decodedPath;
            }
            string[] parts = decodedPath.Split('/');
            if (parts.Length == 1)
            {
                return Uri.EscapeDataString(decodedPath);
            }
            var encodedParts = parts.Select(Uri.EscapeDataString).ToList();
            return string.Join("/", encodedParts);
        }

        public static string DecodeVirtualPath(string encodedPath)
        {
            // UrlDecode turns '+' into a space, so a literal plus must arrive as %2B;
            // EscapeDataString output meets this, which lets EncodeVirtualPath and this method
            // round-trip.
            return string.IsNullOrEmpty(encodedPath) ? encodedPath : HttpUtility.UrlDecode(encodedPath);
        }

        /// <summary>
        /// Returns the category name for the extension, or "file" when there is none or it is not
        /// listed. The comparison is case-sensitive, so "photo.jpg" gives "image" but "PHOTO.JPG"
        /// gives "file".
        /// </summary>
        public static string GetFileIconType(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(extension))
            {
                return "file";
            }
            extension = extension.TrimStart('.');
            string result = "file";
            Dictionary<string, string> dictionaryIconType = new Dictionary<string, string>
            {
                { "docx", "docx" },
                { "doc", "doc" },
                { "excel", "xls,xlsx" },
                { "pdf", "pdf" },
                { "pp", "ppt,pptx" },
                { "text", "txt,dat,bat,ini" },
                { "video", "avi,mkv,mpeg,mpg,mov,mp4" },
                { "image", "png,gif,jpg,ico,pdn,bmp,tif,tiff,jpe,jfif,tga,dds,psd,psi" },
                { "code", "css,js,cs,cshtml,aspx,html,ts,vb,xml,asp,h,sql" },
                { "audio", "mp3,wav,flac,midi,ogg,ra,ram,rm,wma,aiff" },
                { "archive", "zip,rar,7z,s7z,tar,iso,gz,cab,dmg,car,sfx,shk" },
            };
            // No extension appears in two lists, so the first match is the only one and the order
            // of the keys cannot change the result.
            foreach (string name in dictionaryIconType.Keys)
            {
                if (!dictionaryIconType[name].Split(new[] { ',' }).Contains(extension))
                {
                    continue;
                }
                result = name;
                break;
            }
            return result;
        }
    }
}
