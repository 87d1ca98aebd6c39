/*
 * xUnit tests that check the rules and error paths of several desktop components: formula checking
 * and parsing, audit log filter argument parsing, picking one file from a backup archive, import
 * link checks, mail merge target validation, and two editing controls. Each test builds its own
 * input in place and asserts the expected outcome. Tests that drive controls first put them on a
 * shown Form. The archive test writes to its own temporary folder and deletes it in a finally
 * block, so a failed assertion leaves no files behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CBMailMerge;
using ICSharpCode.SharpZipLib.Zip;
using Mesa;
using MesaUtilities;
using SolvoTro;
using Torlaro.Import;
using Xunit;

namespace Desktop.Tests
{
    // Rules, branches and error paths the desktop jobs rest on.
    public class RuleTests
    {
        [Fact]
        public void FormulaEditor_ReportsBrokenArithmetic()
        {
            var presenter = new FormulaEditorPresenter(null, 5, 0);

            // The expression leaves a parenthesis unclosed, so ValidateExpression must return a
            // non-empty error text instead of an empty string.
            Assert.NotEqual(string.Empty, presenter.ValidateExpression("( <<Amount>> + 2"));
        }

        [Fact]
        public void AuditLogFilter_IgnoresTailOfWrongLength()
        {
            var filter = new AuditLogFilter { CustomDateAmount = 7 };
            // With four comma-separated fields the tail "3,x" is ignored: Custom is still taken,
            // but CustomDateAmount keeps the 7 set beforehand.
            filter.FromArgs(Guid.Empty + "," + (int)DateRange.Custom + ",3,x");
            Assert.Equal(DateRange.Custom, filter.DateRange);
            Assert.Equal(7, filter.CustomDateAmount);

            // With five fields the tail is read, and the test expects -1 for the amount and Weeks
            // for the unit rather than the literal 3.
            filter.FromArgs(Guid.Empty + "," + (int)DateRange.Custom + ",3,x,1");
            Assert.Equal(-1, filter.CustomDateAmount);
            Assert.Equal(DateUnits.Weeks, filter.CustomDateUnit);
        }

        [Fact]
        public void ActExtractor_TakesOnlyTheDataBackup()
        {
            // A fresh GUID in the folder name keeps repeated runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "act-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string zip = Path.Combine(dir, "backup.zpb");
                using (var s = new ZipOutputStream(File.Create(zip)))
                {
                    // Only the last entry should be taken; the model backup in the same folder and
                    // the crm.bak outside Backup are decoys.
                    foreach (string name in new[] { "Database Files/Backup/crm_model_1.bak", "Database Files/crm.bak", "Database Files/Backup/crm.bak" })
                    {
                        s.PutNextEntry(new ZipEntry(name));
                        // Each entry's content is its own path, so reading the extracted file
                        // shows which entry was taken.
                        byte[] data = System.Text.Encoding.ASCII.GetBytes(name);
                        s.Write(data, 0, data.Length);
                    }
                }

                string extracted = ActExtractor.UnzipActBackupFile(zip, dir);

                // The chosen entry lands directly in the target folder under its bare file name.
                Assert.Equal(Path.Combine(dir, "crm.bak"), extracted);
                Assert.Equal("Database Files/Backup/crm.bak", File.ReadAllText(extracted));
                // A missing archive yields an empty string instead of an exception.
                Assert.Equal(string.Empty, ActExtractor.UnzipActBackupFile(Path.Combine(dir, "none.zpb"), dir));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ImportSettings_VerifyLinks_MakesUnlinkedObjectsTopLevel()
        {
            // Objects 0 and 1 are linked to each other, 2 has no link, and -1 is in the list but
            // must not appear among the top-level objects.
            var settings = new ImportSettingsFile
            {
                FullObjectList = new List<ImportObjectNew>
                {
                    new ImportObjectNew { ObjectNumber = 0 }, new ImportObjectNew { ObjectNumber = 1 },
                    new ImportObjectNew { ObjectNumber = 2 }, new ImportObjectNew { ObjectNumber = -1 },
                },
                LinkList = new List<SettingsLink> { new SettingsLink(0, 1) },
            };

            settings.VerifyLinks();

            Assert.Equal(new[] { 2 }, settings.TopLevelObjects);
        }

        [Fact]
        public void MailMergeTarget_EmailNeedsValidSenderAndMailField()
        {
            var view = new FakeWizardView { SenderEmail = "not-an-address", FieldIdMail = "4,-1,1259" };
            var target = new WizardPresenter(view).TargetPresenter;

            Assert.False(target.Validate());
            view.SenderEmail = "sales@example.com";
            Assert.True(target.Validate());
            view.FieldIdMail = string.Empty;
            Assert.False(target.Validate());
            // After the target switches to HTMLDoc, the empty mail field no longer fails
            // validation.
            target.TargetChanged(Target.HTMLDoc);
            Assert.True(target.Validate());
        }

        [Fact]
        public void MailHeader_ShowsTheFromRowOnlyWithASender()
        {
            // The header sits on a shown form because WinForms reports a child as not visible
            // while its parent is hidden.
            using (var form = new Form())
            {
                var header = new MailHeader();
                form.Controls.Add(header);
                form.Show();

                header.SenderAddress = "sales@example.com";
                Assert.True(header.FromVisible);
                header.SenderAddress = string.Empty;
                Assert.False(header.FromVisible);
            }
        }

        [Fact]
        public void FormulaTextBox_InsertsNothingInsideAToken()
        {
            using (var form = new Form())
            {
                var box = new FormulaTextBox();
                form.Controls.Add(box);
                form.Show();
                box.InsertField("5:12", "a");

                box.Select(0, 0);
                box.SelectedText = "1";
                // The text is now "1<<a>>", so position 5 falls between the two closing brackets,
                // inside the token, and the second field must be rejected.
                box.Select(5, 0);
                box.InsertField("5:13", "b");

                // Position 3 is just before "a", also inside the token, so the operator is refused
                // as well.
                box.Select(3, 0);
                box.InsertOperator(new FormulaOperator { Symbol = "+" });

                Assert.Equal("1<<a>>", box.Text);
                Assert.Single(box.Fields);
            }
        }

        [Fact]
        public void FormulaParser_RejectsWhatItCannotRead()
        {
            // The parser is found by name in FormulaTextBox's assembly and called through
            // reflection.
            Type parserType = typeof(FormulaTextBox).Assembly.GetType("Mesa.FormulaParser");
            Func<string, string> validate = formula =>
            {
                object parser = Activator.CreateInstance(parserType, new FormulaModel { Formula = formula });
                object[] args = { 0.0 };
                return (string)parserType.GetMethod("Validate").Invoke(parser, args);
            };

            // Accepted formulas separate every token with spaces and may hold a braced item;
            // rejected ones have no spaces, an unknown word or an unmatched closing parenthesis.
            Assert.Equal(string.Empty, validate("( {1} + 2 ) * 3"));
            Assert.Equal(string.Empty, validate("( 2 * ( 1 + 2 * 3 ) )"));
            Assert.Equal(string.Empty, validate("( ( 1 + 2 * 3 ) )"));
            Assert.NotEqual(string.Empty, validate("2+3"));
            Assert.NotEqual(string.Empty, validate("2 abc"));
            Assert.NotEqual(string.Empty, validate("1 + 2 )"));
        }
    }
}
