using System;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Addin.Tests
{
    /// <summary>
    /// The Outlook add-in joined to its host stand-in, against the server stand-in started on a
    /// free loopback port: start-up with login and shut-down (B1), filing mail (B2) and the rules
    /// that decide which mail is filed. Each test keeps its settings in a folder of its own.
    /// </summary>
    public class AddinTests : StandInTest
    {
        private readonly OutlookSession _outlook;

        public AddinTests()
        {
            _outlook = OutlookSession.Create();
        }

        [Fact]
        public void AddinLogsInAtStartUpAndOutAtShutDown()
        {
            Assert.True(_outlook.Start(_serverName, "admin", "admin"));
            Assert.False(_outlook.Stop());
        }

        [Fact]
        public void ReceivedAndSentMailIsFiledAndLinkedToTheKnownContact()
        {
            _outlook.Start(_serverName, "admin", "admin");

            Dictionary<string, string> received = _outlook.Deliver("user@localhost", "Question");
            Dictionary<string, string> sent = _outlook.Send("Demo User <user@localhost>", "Answer");

            Assert.Equal("Demo User", received["Torlaro Location"]);
            Assert.Equal("1", received["Torlaro ServerID"]);
            Assert.NotEqual(string.Empty, received["Torlaro Flag"]);
            Assert.Equal("Demo User", sent["Torlaro Location"]);
            Assert.Equal("1", sent["Torlaro ServerID"]);
            _outlook.Stop();
        }

        [Fact]
        public void MailSentWhileWorkingOfflineIsQueuedAndFiledOnceOnline()
        {
            _outlook.Start(_serverName, "admin", "admin");

            Assert.Equal("1", _outlook.SendOfflineThenOnline("Demo User <user@localhost>"));
            _outlook.Stop();
        }

        [Fact]
        public void MailFromAnUnknownOrExcludedSenderIsNotFiled()
        {
            _outlook.Start(_serverName, "admin", "admin");
            _outlook.Exclude("user@localhost");

            Dictionary<string, string> unknown = _outlook.Deliver("stranger@example.com", "Offer");
            Dictionary<string, string> excluded = _outlook.Deliver("user@localhost", "Lunch");

            Assert.Equal("(not found)", unknown["Torlaro Location"]);
            Assert.Equal("0", unknown["Torlaro ServerID"]);
            Assert.Equal("(excluded)", excluded["Torlaro Location"]);
            Assert.Equal("0", excluded["Torlaro ServerID"]);
            _outlook.Stop();
        }
    }
}
