/*
 * Tests static helpers from MesaUtilities and FindObject without a server. It covers the strings
 * that find conditions and sort criteria become, phone cleanup, a CRC, date ranges, file and email
 * round trips, security rights, building and merging mail, and report totals. Each test builds its
 * input in memory or in a temp file and asserts on the helper's output. Parallel test runs are
 * turned off for the assembly, so these run one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FindObject;
using Mesa;
using MesaUtilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MesaUtilities.Tests
{
    public class FindConditionTests
    {
        [Fact]
        public void FilterListJoinsTheClausesThatApply()
        {
            // The expected string has three ';'-separated clauses, each written as field number, a
            // code and a value. They are the status clause for Active, the class clause with the
            // spaces around " VIP " trimmed, and the owner clause for 3.
            string args = FindObjectWorker.BuildFilterList(ActiveObjects.Active, " VIP ", 3, null, null);
            Assert.Equal(string.Format("{0},6,0;{1},12,VIP;{2},0,3", (int)ObjectField.Status, (int)ObjectField.Class, (int)ObjectField.Owner), args);
            // Both active states, no class and owner -1 add no clause, so the result is the empty
            // string.
            Assert.Equal(string.Empty, FindObjectWorker.BuildFilterList(ActiveObjects.Both, null, -1, null, null));
        }

        [Fact]
        public void ConditionsAreWrittenInPostfixOrderWithGroups()
        {
            // A OR (B AND C)
            Condition a = Text("a", false), b = Text("b", false), c = Text("c", true);
            // b opens a group and c closes it, which makes the expression A OR (B AND C).
            b.OpenedGroups = 1;
            c.ClosedGroups = 1;
            // The parts are ';'-separated: the type 4 first, then one part for each condition,
            // then the operators in postfix order. AND comes first for the group, then OR.
            string args = FindObjectWorker.BuildArgumentList(4, new List<Condition> { a, b, c });
            string[] parts = args.Split(';');
            Assert.Equal("4", parts[0]);
            Assert.Equal(new[] { "AND", "OR" }, new[] { parts[4], parts[5] });
            // The first condition's part ends with its value plus a % wildcard, followed by two
            // empty items.
            Assert.EndsWith("a%,,", parts[1]);
            // With no conditions the result is empty, not just the type number.
            Assert.Equal(string.Empty, FindObjectWorker.BuildArgumentList(4, new List<Condition>()));
        }

        /// <summary>
        /// Builds a like condition on field 4,1 of type string, passing narrow through as the last
        /// argument.
        /// </summary>
        private static Condition Text(string value, bool narrow)
        {
            Field field = new Field(4, 1, typeof(string));
            return new Condition(field, new Operator((int)DataViewOperators.like, "like", DataTypeString.Singleton), value, string.Empty, string.Empty, narrow);
        }
    }

    public class SortCriteriaTests
    {
        [Fact]
        public void SortCriteriaRoundTripThroughArgs()
        {
            var criteria = new List<TorlaroSortCriteria>
            {
                new TorlaroSortCriteria { SortColumn = "name", SortDirection = SortDirection.Ascending },
                new TorlaroSortCriteria { SortColumn = "username", SortDirection = SortDirection.Descending },
            };
            string args = TorlaroSortCriteria.ToArgs(criteria);
            // Each criterion is written as column:direction and joined by '|', with Ascending as 0
            // and Descending as 1.
            Assert.Equal("name:0|username:1", args);
            // The appended "broken" item has no colon and is dropped, so two criteria come back. A
            // string with no colon at all gives null, not an empty list.
            List<TorlaroSortCriteria> back = TorlaroSortCriteria.FromArgs<TorlaroSortCriteria>(args + "|broken");
            Assert.Equal(2, back.Count);
            Assert.Equal(SortDirection.Descending, back[1].SortDirection);
            Assert.Null(TorlaroSortCriteria.FromArgs<TorlaroSortCriteria>("nocolon"));
        }
    }

    public class UtilsTests
    {
        [Fact]
        public void PhoneNumbersAreCleanedAndFormatted()
        {
            string clean = MesaUtilsBase.CleanPhoneNumber("(555) 123-4567 x89");
            // Cleaning removes the brackets, spaces and dash but keeps the digits and the
            // extension marker x.
            Assert.Equal("5551234567x89", clean);
            // Each # in the mask takes one digit, and what is left over (here x89) is appended
            // after the mask.
            Assert.Equal("(555) 123-4567x89", MesaUtilsBase.FormatPhoneNumber(clean, "(###) ###-####"));
            // With fewer digits than # marks, output stops after the last digit and the rest of
            // the mask is dropped.
            Assert.Equal("555-12", MesaUtilsBase.FormatPhoneNumber("55512", "###-####"));
        }

        [Fact]
        public void Crc32GivesTheStandardCheckValue()
        {
            int crc = 0;
            // ComputeHash writes the hash into crc by ref and reports success through its return
            // value.
            Assert.True(new CRC32().ComputeHash(Encoding.ASCII.GetBytes("123456789"), ref crc));
            // The class leaves out CRC-32's final XOR, so the check value comes back inverted.
            Assert.Equal(0xCBF43926u, ~unchecked((uint)crc));
        }

        [Fact]
        public void QuarterRangesEndWhereTheNextQuarterStarts()
        {
            DateTime? start, end;
            MesaUtilsBase.GetDateRange(DateRange.FirstQuarter, DayOfWeek.Sunday, out start, out end);
            // The first quarter starts on the first day of the current year.
            Assert.Equal(new DateTime(DateTime.Now.Year, 1, 1), start);
            MesaUtilsBase.GetDateRange(DateRange.SecondQuarter, DayOfWeek.Sunday, out DateTime? next, out _);
            // The first quarter's end equals the second quarter's start, so a range ends where the
            // next one begins, not on its own last day.
            Assert.Equal(next, end);
        }

        [Fact]
        public void EmailSurvivesSerialization()
        {
            // The folder named by a new Guid does not exist beforehand, so the round trip also
            // needs Serialize to create it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "mail.xml");
            var email = new Email { Subject = "Contract", BodyPlainText = "Please sign." };
            email.Sender = new EmailRecipient("ann@example.com");
            email.Serialize(path);
            Email back = Email.Deserialize(path);
            Assert.Equal("Contract", back.Subject);
            Assert.Equal("ann@example.com", back.Sender.Address);
        }

        [Fact]
        public void AWeekStartsOnTheFirstDayOnOrBeforeTheDate()
        {
            // Sunday 16 June 2024, with weeks starting on Monday, is in the week of Monday 10 June.
            Assert.Equal(new DateTime(2024, 6, 10), MesaUtilsBase.WeekFirstDay(new DateTime(2024, 6, 16, 9, 30, 0), DayOfWeek.Monday));
            // A mid-week date gives the same first day as the Sunday above, whose time of day is
            // dropped from the result.
            Assert.Equal(new DateTime(2024, 6, 10), MesaUtilsBase.WeekFirstDay(new DateTime(2024, 6, 12), DayOfWeek.Monday));
        }

        [Fact]
        public void AStreamWrittenWithoutOverwriteIsAppended()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, "first ");
            // Passing false appends the stream after the existing text.
            MesaUtilsBase.FileWrite(path, new MemoryStream(Encoding.ASCII.GetBytes("second")), false);
            Assert.Equal("first second", File.ReadAllText(path));
            // Without the flag the default overwrites the file.
            MesaUtilsBase.FileWrite(path, new MemoryStream(Encoding.ASCII.GetBytes("third")));
            Assert.Equal("third", File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void UserFieldsToSkipAreNamedByFieldId()
        {
            List<string> skipped = MesaUtilsBase.GetUserFieldIdsToSkip();
            // The skip list holds ids in the form GetFieldId builds, so type 1's status and owner
            // fields are found in it.
            Assert.Contains(MesaUtilsBase.GetFieldId(1, (int)ObjectField.Status), skipped);
            Assert.Contains(MesaUtilsBase.GetFieldId(1, (int)ObjectField.Owner), skipped);
        }
    }

    public class SecurityProcessorTests
    {
        [Fact]
        public void DeniedRightsOverrideGrantedOnes()
        {
            int rights = SecurityProcessor.GetSecurity(SecurityRights.View, SecurityRights.Edit, SecurityRights.View);
            // The combined value is the sum of the View and Edit flags, so view and edit are
            // allowed and delete is not.
            Assert.Equal((int)SecurityRights.View + (int)SecurityRights.Edit, rights);
            Assert.True(SecurityProcessor.AllowedToView(rights));
            Assert.True(SecurityProcessor.AllowedToEdit(rights));
            Assert.False(SecurityProcessor.AllowedToDelete(rights));
            // Adding DenyView to a value that already includes View makes viewing disallowed, so
            // the deny flag wins over the grant.
            Assert.False(SecurityProcessor.AllowedToView(rights | (int)SecurityRights.DenyView));
        }

        [Fact]
        public void AccessLevelsBecomeSecurityTables()
        {
            var table = SecurityProcessor.GetSecurityByAccessLevel(AccessLevel.ReadOnly);
            // ReadOnly gives a table whose string form is "0," followed by the View flag's number.
            Assert.Equal("0," + (int)SecurityRights.View, SecurityProcessor.ConvertSecurityTableToString(table));
            // Private gives null instead of a table.
            Assert.Null(SecurityProcessor.GetSecurityByAccessLevel(AccessLevel.Private));
        }
    }

    public class MailTests
    {
        [Fact]
        public void AStreamAttachmentIsEncodedAndAPlainBodyStaysPlain()
        {
            // Bytes 0 to 255 cover every byte value, so the decoded attachment must match exactly
            // whatever transfer encoding was used.
            byte[] data = new byte[256];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)i;
            var mail = new CBMail { Sender = CBMail.GetAddress("ann@example.com"), Subject = "Contract", Body = "Please sign." };
            mail.Recipients.Add(new EmailRecipient("bob@example.com", RecipientType.To));
            mail.Attachments.Add(new EmailAttachment("contract.bin", new MemoryStream(data)));
            var written = new MemoryStream();
            // The message is written out and parsed back with MimeKit, so the checks see the MIME
            // as sent.
            mail.GetMailMessage().WriteTo(written);
            written.Position = 0;
            MimeKit.MimeMessage sent = MimeKit.MimeMessage.Load(written);
            // A plain Body yields only a text part, so HtmlBody is null.
            Assert.Null(sent.HtmlBody);
            Assert.Equal("Please sign.", sent.TextBody.Trim());
            var attached = new MemoryStream();
            ((MimeKit.MimePart)Assert.Single(sent.Attachments)).Content.DecodeTo(attached);
            Assert.Equal(data, attached.ToArray());
        }

        [Fact]
        public void ARecipientWhoseQuotedNameHoldsACommaIsKept()
        {
            // The comma inside the quoted display name must not split that address. ';' separates
            // the two recipients, and the second has no display name.
            RecipientCollection recipients = EmailRecipient.ExtractEmailRecipients("\"Baker, Ada\" <ada@example.com>; bob@example.com", RecipientType.Cc);
            Assert.Equal(new[] { "ada@example.com", "bob@example.com" }, recipients.ConvertAll(r => r.Address));
            Assert.Equal("Baker, Ada", recipients[0].Name);
        }

        [Fact]
        public void AnHtmlTemplateMergedAfterAPlainBodyIsSentAsHtml()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".htm");
            // The template's merge field has its angle brackets written as HTML entities, as in
            // HTML text.
            File.WriteAllText(path, "<html><body>Dear &lt;&lt;name&gt;&gt;</body></html>");
            var mail = new CBMail { Sender = CBMail.GetAddress("ann@example.com"), Body = "Please sign." };
            mail.SetMergeValue("name", "Bob");
            // Merging an HTML file switches the mail to HTML, even though a plain Body was set
            // before.
            mail.MailMerge(path);
            Assert.True(mail.IsBodyHtml);
            Assert.Contains("Dear Bob", mail.GetMailMessage().HtmlBody);
            mail.IsBodyHtml = false;
            // Once IsBodyHtml is cleared, setting a body that looks like HTML leaves the flag
            // false, so it is not inferred from the body.
            mail.Body = "<html><body>Hi</body></html>";
            Assert.False(mail.IsBodyHtml);
            File.Delete(path);
        }

        [Fact]
        public void MergeFieldsAfterAClosingMarkInTheTextAreMerged()
        {
            var mail = new CBMail();
            mail.SetMergeValue("name", "Bob");
            // The entity-encoded >> before the field comes out as a literal >> and does not stop
            // the <<name>> field after it from merging.
            Assert.Equal("Next >> Dear Bob", mail.GetMailMergeResults("Next &gt;&gt; Dear <<name>>"));
        }
    }

    public class ReportTotalsTests
    {
        [Fact]
        public void OperatingIncomeTakesOffCostOfGoodsEqualToIncome()
        {
            var report = new ProfitLossReport();
            report.Sections.Add(Section(ProfitLossSectionNames.Income, 1000m, 800m));
            report.Sections.Add(Section(ProfitLossSectionNames.COGS, 1000m, 800m));
            report.Sections.Add(Section(ProfitLossSectionNames.Expenses, 300m, 200m));
            // Net operating income is Income minus COGS minus Expenses: 1000 − 1000 − 300 = −300.
            // For the comparison column it is 800 − 800 − 200 = −200, so COGS equal to income is
            // still taken off.
            Assert.Equal(-300m, report.NetOperatingIncome);
            Assert.Equal(-200m, report.NetOperatingComparisonIncome);
        }

        [Fact]
        public void BudgetTotalsAddEveryLevelOfSubAccounts()
        {
            BudgetWithSubAccountsLineItem parent = Budget(1, "100"), child = Budget(2, "10"), grandChild = Budget(3, "1");
            parent.ChildLines.Add(child);
            child.ChildLines.Add(grandChild);
            // Three levels with actuals 100, 10 and 1 give a parent total of 100 + 10 + 1 = 111,
            // which includes the grandchild reached through the child.
            Assert.Equal(111m, parent.TotalParentChildAmount[0].ActualTotal);
        }

        private static ProfitLossSection Section(ProfitLossSectionNames name, decimal amount, decimal comparison)
        {
            var section = new ProfitLossSection { SectionName = name };
            section.LineItems.Add(new AccountReportWithSubAccountsLineItem { TotalAmount = amount, TotalComparisonAmount = comparison });
            return section;
        }

        private static BudgetWithSubAccountsLineItem Budget(int accountId, string actual)
        {
            // The actual amount goes in as text in a monthly value line, and the account totals
            // list starts empty.
            var line = new BudgetWithSubAccountsLineItem { AccountId = accountId, GLActualVsBudgetAccountTotals = new List<GLActualVsBudgetTotals>() };
            line.GLActualVsBudgetValues.Add(new GLActualVsBudgetValues { AccountId = accountId, BudgetInterval = Interval.Monthly, MonthlyActual = actual });
            return line;
        }

        [Fact]
        public void AnInvoiceProcessorWithoutSettingsAddsNoTrustRefill()
        {
            var processor = new MesaUtilities.InvoiceModels.InvoiceProcessor();
            // Without settings the processor returns the balance less the trust, 800 − 500 = 300,
            // and its invoice's TotalBalanceWithTrust stays 0.
            Assert.Equal(300m, processor.GetTotalBalanceWithTrust(800m, 500m));
            Assert.Equal(0m, processor.GetInvoice().TotalBalanceWithTrust);
        }
    }
}
