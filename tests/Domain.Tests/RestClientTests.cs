/*
 * Tests of the REST client. One test runs a real HttpListener on a free loopback port to check how
 * a rejected login is reported and what the login request carries. Other tests use ServerReplies,
 * an in-memory manager that records every request so that its parameters can be asserted. These
 * cover date formatting under another culture and the parameters of a report copy. The last test
 * runs both grid adapters against the StandIn server with a parent and a filter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using MesaUtilities;
using Models;
using Xunit;

namespace Domain.Tests
{
    public class RestClientTests
    {
        [Fact]
        public void ALoginTheServerRejectsIsReportedWithTheServersMessageAndCode()
        {
            // Both serializers get the API's known types so that the request's mixed parameter
            // values can be read and the response written.
            var requestSerializer = new DataContractJsonSerializer(typeof(CBAPIRequest), CBAPIKnownTypes.GetKnownTypes(null));
            var responseSerializer = new DataContractJsonSerializer(typeof(CBAPIResponse), CBAPIKnownTypes.GetKnownTypes(null));
            // The listener prefix is the client's server address plus a trailing slash, which
            // HttpListener requires.
            string address = $"http://127.0.0.1:{FreePort()}/crm/api";
            CBAPIRequest received = null;
            using (var listener = new HttpListener())
            {
                // The server's JSON endpoint: it reads one request and rejects the login.
                listener.Prefixes.Add(address + "/");
                listener.Start();
                // The background task serves exactly one request and then closes the response.
                Task serving = Task.Run(() =>
                {
                    // GetContext blocks until the client's login call arrives.
                    HttpListenerContext context = listener.GetContext();
                    received = (CBAPIRequest)requestSerializer.ReadObject(context.Request.InputStream);
                    context.Response.ContentType = "application/json";
                    responseSerializer.WriteObject(context.Response.OutputStream,
                        new CBAPIResponse { ErrorText = "Invalid user name or password.", ErrorCode = (int)ErrorCodes.InvalidLogin });
                    context.Response.Close();
                });

                var client = new CBRestRequestManager(null) { ServerAddress = address };
                // The rejection must come back as a CBException rather than a return value; userId
                // is never read.
                CBException error = Assert.Throws<CBException>(() => client.Login("jdoe", "secret", "Firefox", false, out Guid userId));

                // Waiting on the task means received has been set before its fields are checked,
                // and the five seconds keep a hung server from stalling the run.
                Assert.True(serving.Wait(5000));
                Assert.Equal("Invalid user name or password.", error.Message);
                Assert.Equal(ErrorCodes.InvalidLogin, error.ErrorCode);
                Assert.Equal("Crm_Login", received.RequestMethod);
                Assert.Equal("Login", received.RequestType);
                // The password travels as its SHA1 hash, never as typed.
                Assert.Equal(new object[] { "jdoe", MesaUtilsBase.EncryptSHA1("secret"), "WebApp", "Torlaro for Web - Firefox", "1.0" },
                    received.RequestParameters.parms.Take(5));
            }
        }

        [Fact]
        public void LineItemDatesGoOutAsMonthDayYearWithSlashesUnderAnyCulture()
        {
            var server = new ServerReplies();
            // The culture is switched to de-DE, which would write 5 March 2024 as 05.03.2024, and
            // is restored in finally even if a call throws.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                server.GetInvoiceLineItems(Guid.NewGuid(), new DateTime(2024, 3, 5), new DateTime(2024, 3, 31), null, null, null, null, 0, 25);
                server.GetVendorBillLineItems(Guid.NewGuid(), new DateTime(2024, 3, 5), null, null, null, null, null, 0, 25);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal(new object[] { "03/05/2024", "03/31/2024" }, server.SentRequest("Get_GetInvoiceLineItems").RequestParameters.parms.Skip(1).Take(2));
            // The vendor bill call passes null as its end date, which goes out as an empty string.
            Assert.Equal(new object[] { "03/05/2024", "" }, server.SentRequest("Get_GetVendorBillLineItems").RequestParameters.parms.Skip(1).Take(2));
        }

        internal static int FreePort()
        {
            // Port 0 lets the OS choose an unused loopback port; stopping the probe frees it for
            // the test's listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void ACopiedReportIsSentWithTheNameGivenForTheCopy()
        {
            var server = new ServerReplies();
            string message = null;
            int newReportId = 0;
            server.CopyReport(7, "Aged receivables (copy)", ref message, ref newReportId);

            // The parameters are exactly the source report id followed by the new name.
            Assert.Equal(new object[] { 7, "Aged receivables (copy)" }, server.SentRequest("Set_CopyReport").RequestParameters.parms);
        }

        [Fact]
        public void AFilteredGridUnderAParentShowsOnlyTheParentsItems()
        {
            using (var server = new StandIn())
            {
                // Ada Baker and Eve Fisher are on the matter; Ada and Carl Dunn work for Acme.
                server.Client.MesaObjectRelate(StandIn.Matter, new Guid("3c0a1b2d-0000-4000-8000-000000000401"), true);
                server.Client.MesaObjectRelate(StandIn.Matter, new Guid("3c0a1b2d-0000-4000-8000-000000000403"), true);
                var request = new StandardGridDataRequest { ObjectType = 4, ParentId = StandIn.Matter, BasicData = true, PageSize = 10 };
                request.GridState.Filters.Add(new StandardGridFilter { FieldId = "4:1025", Values = new[] { "3c0a1b2d-0000-4000-8000-000000000301" } });

                var cbRequest = new CBGridDataRequest { ObjectType = 4, ParentId = StandIn.Matter, BasicData = true, PageSize = 10 };
                cbRequest.GridState.Filters.Add(new CBGridFilter { FieldId = "4:1025", Values = new[] { "3c0a1b2d-0000-4000-8000-000000000301" } });

                // Both adapters receive the same parent and filter, and both must return only the
                // contact that is related to the matter and also passes the filter.
                StandardGridDataResponse response = new Domain.Concrete.StandardGridDataAdapter(server.Client).ExecuteDataRequest(request);
                CBGridDataResponse cbResponse = new Domain.Concrete.CBGridDataAdapter(server.Client).ExecuteDataRequest(cbRequest);

                // Total counts the filtered rows, not every item under the parent.
                Assert.Equal(1, response.Total);
                Assert.Equal(new[] { "Ada Baker" }, response.BasicData.Select(o => o.Name));
                Assert.Equal(new[] { "Ada Baker" }, cbResponse.BasicData.Select(o => o.Name));
            }
        }
    }
}
