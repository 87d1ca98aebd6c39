// Stand-in for the card processors the web app's OnlinePaymentProcessor charges through: Stripe's
// charges API (at StripeApiBase, for the caller's StripeConfiguration) and LawPay's chargeio API (at
// LawPayApiUrl, for OnlinePaymentProcessor.LawPayApiUrl), over HTTP on 127.0.0.1. Every charge is
// declined (unpaid) unless the caller sets ApproveCharges and the charge's card token names a card
// on file (Cards); an approved charge answers that card's brand and last four digits. LawPay's
// merchant details list the MerchantAccounts the caller sets. It keeps the charges it was asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Payments
{
    /// <summary>One charge asked for: which processor, the amount in cents, the card token and whether it was approved.</summary>
    public class ProcessorCharge
    {
        public string Processor;
        public string Id;
        public int AmountInCents;
        public string Token;
        public bool Approved;
    }

    public class PaymentServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<ProcessorCharge> _charges = new List<ProcessorCharge>();

        /// <summary>Off unless the caller turns it on: then charges are paid, else declined.</summary>
        public bool ApproveCharges { get; set; }
        /// <summary>The cards on file: card number by the token that stands for it.</summary>
        public Dictionary<string, string> Cards { get; } = new Dictionary<string, string>();
        /// <summary>The LawPay merchant's accounts: the payment fields each requires (comma-separated) by account id.</summary>
        public Dictionary<string, string> MerchantAccounts { get; } = new Dictionary<string, string>();
        public int Port { get; }
        public string StripeApiBase { get { return $"http://127.0.0.1:{Port}/stripe"; } }
        public string LawPayApiUrl { get { return $"http://127.0.0.1:{Port}/lawpay/v1"; } }

        public List<ProcessorCharge> Charges
        {
            get { lock (_charges) return _charges.ToList(); }
        }

        public PaymentServer(int port)
        {
            Port = port;
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                int status;
                string reply = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath, body, out status);
                Console.WriteLine("{0} {1}: {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, status);
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private ProcessorCharge Charge(string processor, int amount, string token)
        {
            ProcessorCharge charge = new ProcessorCharge { Processor = processor, Id = processor.Substring(0, 2).ToLower() + "_" + Guid.NewGuid().ToString("N"),
                AmountInCents = amount, Token = token, Approved = ApproveCharges && token != null && Cards.ContainsKey(token) };
            lock (_charges)
                _charges.Add(charge);
            return charge;
        }

        /// <summary>The brand of a card number by its leading digits (Visa 4, Mastercard 51-55 and 2221-2720, American Express 34 and 37, Discover 6011 and 65).</summary>
        private static string Brand(string number)
        {
            int two = int.Parse(number.Substring(0, 2)), four = int.Parse(number.Substring(0, 4));
            if (number[0] == '4') return "visa";
            if ((two >= 51 && two <= 55) || (four >= 2221 && four <= 2720)) return "mastercard";
            if (two == 34 || two == 37) return "amex";
            if (four == 6011 || two == 65) return "discover";
            return "unknown";
        }

        private string Last4(ProcessorCharge charge)
        {
            return Cards[charge.Token].Substring(Cards[charge.Token].Length - 4);
        }

        private string Answer(string method, string path, string body, out int status)
        {
            status = 200;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (method == "POST" && path == "/stripe/v1/charges")
            {
                // form fields: amount (cents), currency, description, source (the card token).
                Dictionary<string, string> form = body.Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2)
                    .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
                string value;
                ProcessorCharge charge = Charge("Stripe", int.Parse(form["amount"]), form.TryGetValue("source", out value) ? value : null);
                if (!charge.Approved)
                {
                    status = 402;
                    return "{\"error\":{\"type\":\"card_error\",\"code\":\"card_declined\",\"decline_code\":\"generic_decline\",\"message\":\"Your card was declined.\"}}";
                }
                return $"{{\"id\":\"{charge.Id}\",\"object\":\"charge\",\"amount\":{charge.AmountInCents},\"currency\":\"usd\",\"created\":{now},\"paid\":true,\"status\":\"succeeded\"," +
                    $"\"payment_method_details\":{{\"type\":\"card\",\"card\":{{\"brand\":\"{Brand(Cards[charge.Token])}\",\"last4\":\"{Last4(charge)}\"}}}}}}";
            }
            if (method == "GET" && path == "/lawpay/v1/merchant")
                return "{\"merchant_accounts\":[" + string.Join(",", MerchantAccounts.Select(a => $"{{\"id\":\"{a.Key}\",\"required_payment_fields\":\"{a.Value}\"}}")) + "]}";
            if (method == "POST" && path == "/lawpay/v1/charges")
            {
                // JSON: method (the card token), account_id, amount (cents).
                Match amount = Regex.Match(body, "\"amount\"\\s*:\\s*(\\d+)"), token = Regex.Match(body, "\"method\"\\s*:\\s*\"([^\"]*)\"");
                ProcessorCharge charge = Charge("LawPay", int.Parse(amount.Groups[1].Value), token.Groups[1].Value);
                if (!charge.Approved)
                {
                    status = 402;
                    return "{\"messages\":[{\"code\":\"card_declined\",\"level\":\"error\",\"message\":\"The card was declined.\"}]}";
                }
                return $"{{\"id\":\"{charge.Id}\",\"authorization_code\":\"{charge.Id.Substring(3, 6).ToUpper()}\",\"created\":\"{DateTime.UtcNow:s}Z\",\"status\":\"AUTHORIZED\"," +
                    $"\"method\":{{\"number\":\"************{Last4(charge)}\",\"card_type\":\"{Brand(Cards[charge.Token]).ToUpper()}\"}}}}";
            }
            Match voiding = Regex.Match(path, "^/lawpay/v1/transactions/([^/]+)/void$");
            if (method == "POST" && voiding.Success)
            {
                lock (_charges)
                {
                    ProcessorCharge charge = _charges.FirstOrDefault(c => c.Id == voiding.Groups[1].Value);
                    if (charge == null) { status = 404; return "{\"messages\":[{\"code\":\"not_found\",\"level\":\"error\"}]}"; }
                    charge.Approved = false;
                }
                return $"{{\"id\":\"{voiding.Groups[1].Value}\",\"status\":\"VOIDED\"}}";
            }
            status = 404;
            return "{\"error\":{\"type\":\"invalid_request_error\",\"message\":\"Unrecognized request URL.\"}}";
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>Runs the stand-in on --port N (default 8086), declining every charge, until Ctrl+C.</summary>
        public static void Main(string[] args)
        {
            int index = Array.IndexOf(args, "--port");
            using (PaymentServer server = new PaymentServer(index >= 0 ? int.Parse(args[index + 1]) : 8086))
            {
                Console.WriteLine("Payments stand-in: Stripe at {0}, LawPay at {1}; every charge is declined.", server.StripeApiBase, server.LawPayApiUrl);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
