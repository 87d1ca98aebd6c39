/*
 * Holds disk paths: one to create, one to delete, and source and destination pairs for copying and
 * moving files.
 */
namespace Torlaro.FileSystem.Data
{
    public class PhysicalFileAction
    {
        public string CreateFilePath { get; set; }
        public string CopySourceFilePath { get; set; }
        public string CopyDestinationFilePath { get; set; }
        public string DeleteFilePath { get; set; }
        public string MoveSourceFilePath { get; set; }
        public string MoveDestinationFilePath { get; set; }
    }
}
