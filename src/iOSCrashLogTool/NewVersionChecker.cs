/*
 * Checks in the background whether a newer release exists. Check starts one worker thread at a
 * time. DoCheck sends a GET request carrying the stored key and the assembly version, decodes the
 * JSON reply, and updates the key, the availability flag, the recheck interval and the download
 * link. When the thread ends it clears itself under _lock and sets IsNewVersionAlreadyChecked.
 * Callers therefore poll IsChecking or that flag rather than waiting on the thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Reflection;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography.X509Certificates;

namespace iOSCrashLogTool
{
    class NewVersionChecker
    {
        private const String kCHECK_URL            = "https://updates.example/online/scripts/public/gold/vcheck.py";
        public readonly String kCurrentVersion     = "";

        private Object _lock;
        private Thread _checkThread;
        private String _newVersionUrl;

        public NewVersionChecker(int defaultTime, String key)
        {
            IsNewVersionAvaliable         = false;
            IsNewVersionAlreadyChecked    = false;
            _checkThread                  = null;
            _lock                         = new Object();
            kCurrentVersion               = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", "");

            RecheckNewVersionTime         = defaultTime;
            _newVersionUrl                = "https://sourceforge.net/projects/ioscrashlogstool/";
            Key                           = key;
        }

        public bool IsNewVersionAvaliable { get; private set; }
        public bool IsNewVersionAlreadyChecked { get; private set; }
        public int  RecheckNewVersionTime { get; private set; }
        public String Key { get; private set; }

        /// <summary>
        /// True while a worker thread exists. It becomes false when DoCheck clears _checkThread at
        /// its end.
        /// </summary>
        public bool IsChecking
        {
            get
            {
                bool result = false;
                lock(_lock)
                result      = !(_checkThread == null);

                return result;
            }
        }

        public String NewVersionUrl 
        { 
            get
            {
                String result = "";
                lock (_lock)
                result = _newVersionUrl;
                return result;
            }
        }

        /// <summary>
        /// Returns false without starting anything when a check is already running. The test and
        /// the start happen under the same lock, so two callers cannot both start a thread.
        /// </summary>
        public bool Check()
        {
            lock (_lock)
            {
                if (_checkThread == null)
                {
                    _checkThread = new Thread(DoCheck);
                    _checkThread.Start();
                    return true;
                }
            }
            return false;
        }

        private void DoCheck()
        {
            String requestUrl  = "";
            // With Key "abc" and version "1234" the query is "key=abc&version=1234"; with no key
            // it is only "version=1234".
            requestUrl        += (String.IsNullOrEmpty(Key) ? "" : "key=" + Key + "&");
            requestUrl        += ("version=" + kCurrentVersion);
            String stringData  = sendGetRequest(kCHECK_URL + "?" + requestUrl);
            try
            {
                // Any failure here throws and is swallowed, including the empty string that
                // sendGetRequest returns on a network error, or a missing token. Fields assigned
                // before the failing step keep their new values, and those after it keep their old
                // ones.
                JObject respData = JObject.Parse(stringData);
                String text      = respData.SelectToken("text").Value<String>();
                Key              = respData.SelectToken("key").Value<String>();
                // The "text" field holds URL-escaped Base64 whose UTF-8 bytes form a second JSON
                // document containing the actual data.
                byte[] base64Val = Convert.FromBase64String(Uri.UnescapeDataString(text));
                String jsonData  = System.Text.Encoding.UTF8.GetString(base64Val);
                JObject validData= JObject.Parse(jsonData);
                JToken content   = validData.SelectToken("revision1");
                JToken links     = content.SelectToken("links");
                JToken configs   = content.SelectToken("configurations");
                // Looks up this build's version string under links to get a tag. The tag then
                // selects the configuration block that holds the availability flag, the recheck
                // interval and the escaped Base64 URL.
                JToken current_links = links.SelectToken(kCurrentVersion);
                String config_tag = current_links.SelectToken("tag").Value<String>();
                JToken current_l_cfg = configs.SelectToken(config_tag);
                IsNewVersionAvaliable = current_l_cfg.SelectToken("NewVersionAvailable").Value<bool>();
                RecheckNewVersionTime = current_l_cfg.SelectToken("NewVersionRecheckMS").Value<int>();
                _newVersionUrl        = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(current_l_cfg.SelectToken("url").Value<String>())));
            }
            catch (Exception)
            {
            }

            // Runs whether or not parsing succeeded, so IsNewVersionAlreadyChecked means a check
            // finished, not that it found anything.
            lock (_lock)
            {
                _checkThread = null;
                IsNewVersionAlreadyChecked = true;
            }
        }

        /// <summary>
        /// Returns the whole response body, or an empty string on any error. This includes
        /// non-success HTTP statuses, for which GetResponse throws.
        /// </summary>
        private string sendGetRequest(String url)
        {
            String result = "";
            try
            {
                HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
                req.Method         = "GET";
                req.KeepAlive      = true;
                req.ProtocolVersion= HttpVersion.Version11;
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
