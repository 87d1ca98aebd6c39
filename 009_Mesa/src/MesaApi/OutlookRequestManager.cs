/*
 * Supplies one shared CBRestRequestManager, created lazily and thread-safely, and turns a
 * user-entered server URL into the REST API endpoint address.
 */
using Domain;
using Models;
using System;

namespace MesaApi
{
    /// <summary>
    /// Singleton class of the CBRestRequest for Outlook integration
    /// </summary>
    public class OutlookRequestManager
    {
        private static volatile CBRestRequestManager _instance;
        private static object lockObject = new object();
        
        public static CBRestRequestManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once created, and the
                // inner test stops a second thread from creating another manager. The field is
                // volatile so other threads see the finished instance.
                if (_instance == null)
                {
                    lock(lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new CBRestRequestManager(null);
                        }
                    }
                }

                return _instance;
            }
        }
        
        public static string GetEndpointAddress(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;

            var str = url.ToLower();

            if (!str.StartsWith("http://") && !str.StartsWith("https://"))
            {
                str = "http://" + str;
            }

            // Trailing slashes are removed first so the suffix checks below match "host/" the same
            // as "host".
            str = str.TrimEnd('/');

            if (!str.EndsWith("/crm/api"))
            {
                if (!str.EndsWith("/mobile") && !System.Text.RegularExpressions.Regex.IsMatch(str, @":[0-9]+$"))
                {
                    str += "/mobile";
                }

                str += "/crm/api";
            }

            return str;
        }
    }
}
