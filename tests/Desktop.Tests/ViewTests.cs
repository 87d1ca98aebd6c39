using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CBMailMerge;
using Mesa;
using MesaUtilities;
using Xunit;

// Mono's WinForms keeps one UI thread: forms from test classes run in parallel crash it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Desktop.Tests
{
    // The mail merge wizard through the product's own forms, shown under xvfb, with an API that is not logged in
    // (nothing here needs the server).
    public class ViewTests
    {
        // The wizard for selected items opens on the templates page, goes on to the target
        // page once a template is picked, validates the sender, then on to the summary and back.
        [Fact]
        public void A11_MailMergeWizard_MovesForwardAndBack()
        {
            using (var wizard = new MailMergeWizard(new MesaApiUi(), 4, new List<Guid> { Guid.NewGuid() }))
            {
                wizard.Show();
                Application.DoEvents();
                Assert.True(Find<Panel>(wizard, "Templates").Visible);
                Assert.False(Find<Button>(wizard, "btnNext").Enabled);
                Assert.False(Find<Button>(wizard, "btnBack").Enabled);

                wizard.ShowNoTemplatesMessage(false, string.Empty);
                wizard.LoadTemplatesInfo("Letters", new List<MergeTemplateInfo>
                {
                    new MergeTemplateInfo { TemplateID = 7, Name = "Welcome", Subject = "Hello", EmailAddress = "sales@example.com", SenderName = "Sales" }
                });
                All<ListBox>(wizard).Single().SelectedIndex = 0;
                Assert.True(Find<Button>(wizard, "btnNext").Enabled);

                Find<Button>(wizard, "btnNext").PerformClick();
                Assert.True(Find<Panel>(wizard, "Target").Visible);
                Assert.Equal("Hello", wizard.Subject);
                Assert.Equal("4,-1,1259", wizard.FieldIdMail);
                Assert.True(Find<Button>(wizard, "btnNext").Enabled);
                TextBox senderEmail = All<TextBox>(wizard).Single(t => t.Text == "sales@example.com");
                senderEmail.Text = "not-an-address";
                Assert.False(Find<Button>(wizard, "btnNext").Enabled);
                Find<Button>(wizard, "btnNext").PerformClick();
                Assert.True(Find<Panel>(wizard, "Target").Visible);

                senderEmail.Text = "sales@example.com";
                Find<Button>(wizard, "btnNext").PerformClick();
                Assert.True(Find<Panel>(wizard, "Commit").Visible);
                Assert.Equal("Run", Find<Button>(wizard, "btnNext").Text);
                Assert.Contains(All<ListView>(wizard).First().Items.Cast<ListViewItem>(),
                    i => i.Text == "Sender e-mail:" && i.SubItems[1].Text == "sales@example.com");

                Find<Button>(wizard, "btnBack").PerformClick();
                Assert.True(Find<Panel>(wizard, "Target").Visible);
                Assert.Equal("Next", Find<Button>(wizard, "btnNext").Text);
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T inner in All<T>(child))
                    yield return inner;
            }
        }
    }
}
