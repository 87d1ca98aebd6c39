/*
 * Unit tests of FileSystemUtilities' path helpers and of MesaFile's conversion to FileSystemItem;
 * the assembly attribute runs all tests in this assembly one at a time.
 */
using MesaUtilities;
using Torlaro.FileSystem.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileSystemData.Tests
{
    public class FileSystemUtilitiesTests
    {
        [Fact]
        public void CopiesOfADocumentGetTheNextOrdinal()
        {
            // A name without an ordinal gets " (2)" before its extension, an existing ordinal goes
            // up by one, and an empty path gives "(1)".
            Assert.Equal("/Matters/Brief (2).doc", FileSystemUtilities.IncrementOrdinalFilePath("/Matters/Brief.doc"));
            Assert.Equal("/Matters/Brief (8).doc", FileSystemUtilities.IncrementOrdinalFilePath("/Matters/Brief (7).doc"));
            Assert.Equal("(1)", FileSystemUtilities.IncrementOrdinalFilePath(""));
        }

        [Fact]
        public void ParentPathKeepsDotsInFolderNames()
        {
            Assert.Equal("/Matters/Smith v. Jones", FileSystemUtilities.GetParentCollectionPath("/Matters/Smith v. Jones/Brief.docx"));
            // A trailing slash names the folder itself, so its parent is returned.
            Assert.Equal("/Matters", FileSystemUtilities.GetParentCollectionPath("/Matters/Smith v. Jones/"));
        }

        [Fact]
        public void UploadedFileBorrowsTheExtensionOfItsPath()
        {
            // FileName has no extension, so the item's name takes ".pdf" from FilePathAndName.
            var file = new MesaFile { FileName = "Report", FilePathAndName = "x/Report.pdf", FileSize = 12 };
            FileSystemItem item = file.ToFileSystemItem();
            Assert.Equal("Report.pdf", item.Name);
            Assert.Equal(12, item.ContentLength);
        }

        [Fact]
        public void NumberInParenthesesInsideTheNameIsNotTakenForTheOrdinal()
        {
            // Only an ordinal right before the extension counts, so "(2019)" stays part of the
            // name.
            Assert.Equal("/Matters/Minutes (2019) draft (2).doc", FileSystemUtilities.IncrementOrdinalFilePath("/Matters/Minutes (2019) draft.doc"));
        }
    }
}
