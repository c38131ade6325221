/*
 * ServerApiRequestManager talks to a web server through two addresses resolved against one base
 * URL. Authorize posts to a login page with the process's default credentials and keeps the
 * session cookies it gets back. GetResponseStream wraps the request XML with a fresh challenge and
 * its keyed hash, encrypts it and posts it as a form field. It returns the response body,
 * decompressed when needed. GetResponse either saves that body to a file or unwraps the server's
 * XML envelope, and it drops the stored cookies after each call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Dorvevex.Security.Cryptography;


namespace Dorvevex.Net
{
    internal class ServerApiRequestManager
    {
        /// <summary>
        /// Set by Authorize and cleared at the end of every GetResponse call. A stored session is
        /// therefore used by at most one GetResponse.
        /// </summary>
        private CookieContainer _cookieJar;
        private Uri _apiUrl;
        private Uri _winUrl;

        public ServerApiRequestManager(Uri url)
        {
            // Relative resolution: a base path ending in /app/ gives /app/api.php, while one
            // ending in /app replaces that segment and gives /api.php.
            _apiUrl = new Uri(url, "api.php");
            _winUrl = new Uri(url, "WALogin/index.php");
        }

        public bool Authorize()
        {
            var req = (HttpWebRequest)WebRequest.Create(_winUrl);
            // The same container is stored so that later API requests send the session cookies set
            // by the login page.
            _cookieJar = req.CookieContainer = new CookieContainer();
            req.UserAgent = _userAgent;
            req.Method = "POST";
            req.ContentLength = 0;
            req.UseDefaultCredentials = true;
            HttpWebResponse res;
            string result;
            try
            {
                res = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException ex)
            {
                // A 401 means the user is not authorized and returns false. Any other web error is
                // logged and rethrown.
                if (ex.Response != null && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Unauthorized)
                {
                    Trace.WriteLine("User unauthorized on server (401)");
                    return false;
                }
                else
                {
                    Trace.WriteLine(ex);
                    throw;
                }
            }
            // Only a body of exactly "OK" counts as success. Any other text is logged and returns
            // false.
            using (StreamReader rd = new StreamReader(res.GetResponseStream()))
                result = rd.ReadToEnd();

            if (result == "OK")
                return true;
            else
            {
                Trace.WriteLine("User authentication failed: " + result);
                return false;
            }
        }

        public Stream GetResponseStream(string requestXml, int timeout = DefaultTimeoutMs, CookieContainer cookieOverride = null)
        {
            // Each request carries a new random challenge and the hex hash of that challenge
            // joined with the constant key.
            string challenge = GenerateChallenge();
            // requestXml is inserted as raw text inside the envelope, so it must already be
            // well-formed markup.
            string request = Dorvevex.Security.Encryption.EncryptAesFips(
                $"<{_reqHdName} ver=\"2\">" +
                    $"<Auth>" +
                        $"<Chal>{challenge}</Chal>" +
                        $"<Resp>{GenerateChallengeResponse(challenge)}</Resp>" +
                    $"</Auth>" +
                    requestXml +
                $"</{_reqHdName}>");

            //Url encode base64 string
            request = request.Replace("+", "_").Replace("=", "-");

            // An override container takes precedence over the stored one. The body is sent as the
            // single form field req.
            return GetWebResponseStream(_apiUrl, "req=" + request, timeout, cookieOverride ?? _cookieJar);
        }

        private static Stream GetWebResponseStream(Uri uri, string request, int timeout, CookieContainer cookieJar)
        {
            var httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(uri);
            httpWebRequest.Method = "POST";
            httpWebRequest.UserAgent = _userAgent;
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
            // Compression is requested, but the response is decompressed by hand below based on
            // Content-Encoding.
            httpWebRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
            // Timeout is in milliseconds; the default of 360000 is six minutes.
            httpWebRequest.Timeout = timeout;

            if (cookieJar != null)
                httpWebRequest.CookieContainer = cookieJar;

            var byteArray = Encoding.UTF8.GetBytes(request);
            httpWebRequest.ContentLength = byteArray.Length;

            // The body must be fully written and the stream closed before GetResponse.
            // ContentLength is the UTF-8 byte count, not the character count.
            var dataStream = httpWebRequest.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();

            // Error status codes surface as WebException from GetResponse.
            HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
            Stream st = response.GetResponseStream();

            // gzip is checked before deflate. The returned wrapper reads from the response stream,
            // so disposing it ends the response.
            if (response.ContentEncoding.ToLowerInvariant().Contains("gzip"))
                return new GZipStream(st, CompressionMode.Decompress);
            else if (response.ContentEncoding.ToLowerInvariant().Contains("deflate"))
                return new DeflateStream(st, CompressionMode.Decompress);

            return st;
        }

        public string GetResponse(string requestXml, bool bDownload = false, string sDownloadPath = "", bool bAppend = false, bool getRaw = false, int timeout = DefaultTimeoutMs, CookieContainer cookieOverride = null)
        {
            string retVal;
            if (bDownload)
            {
                // UTF-8 without a BOM is used for both reading and writing, so appending to an
                // existing file adds no marker mid-file.
                var utf_noBOM = new UTF8Encoding(false);

                using (var rs = GetResponseStream(requestXml, timeout, cookieOverride ?? _cookieJar))
                {
                    using (var sr = new StreamReader(rs, utf_noBOM))
                    {
                        // bAppend chooses between appending and truncating. FileShare.None blocks
                        // other access while the download is written.
                        using (var fs = System.IO.File.Open(sDownloadPath,
                                                                bAppend ? System.IO.FileMode.Append : System.IO.FileMode.Create,
                                                                System.IO.FileAccess.Write, System.IO.FileShare.None))
                        {
                            using (var sw = new StreamWriter(fs, utf_noBOM))
                            {
                                // ReadBlock fills the buffer until it is full or the stream ends,
                                // and only the returned count is written. The loop body always
                                // runs once.
                                char[] buffer = new char[8193];
                                int retvalr = 0;
                                do
                                {
                                    retvalr = sr.ReadBlock(buffer, 0, buffer.Length);

                                    sw.Write(buffer, 0, retvalr);
                                } while (!sr.EndOfStream);
                            }
                        }
                    }
                }
                // Download mode returns "OK" without inspecting the envelope, so whatever the
                // server sent, error envelopes included, ends up in the file.
                retVal = "OK";
            }
            else
            {
                using (var stream = GetResponseStream(requestXml, timeout, cookieOverride ?? _cookieJar))
                using (var reader = new StreamReader(stream))
                {
                    retVal = reader.ReadToEnd();

                    // With getRaw the body is returned unchanged, with no escaping or envelope
                    // parsing.
                    if (!getRaw)
                    {
                        // Bare ampersands are escaped only when no "&amp;" appears anywhere, so a
                        // reply that mixes both forms stays as it is and may fail XML loading
                        // below.
                        if (retVal.Contains("&") && !retVal.Contains("&amp;"))
                        {
                            retVal = retVal.Replace("&", "&amp;");
                        }

                        // Produces the Response content, or throws on an error envelope.
                        retVal = ParseResponse(retVal);
                    }
                }
            }
            // Runs after both modes. Later calls send no cookies unless Authorize runs again or an
            // override is passed.
            _cookieJar = null;
            return retVal;
        }


        #region Infrastructure

        #region Constants

        /// <summary>
        /// Six minutes, in milliseconds.
        /// </summary>
        private const int DefaultTimeoutMs = 360000;

        private const string _userAgent = "LogiTerm Web API Agent";

        private const string _reqHdName = "LogiTermXMLRequest";

        private const string _rspHdName = "LogiTermXMLResponse";
        /// <summary>
        /// The headers are matched with StartsWith, so a reply must begin exactly with the bare
        /// opening tag, with no XML declaration or attributes.
        /// </summary>
        private const string _rspHeader = "<" + _rspHdName + ">";
        private const string _rspNdName = "Response";

        private const string _errHdName = "LogiTermXMLError";
        private const string _errHeader = "<" + _errHdName + ">";
        private const string _errNdName = "Message";

        /// <summary>
        /// Appended to each challenge before hashing. The server must use the same value for the
        /// hash check to match.
        /// </summary>
        private const string _challengeKey = "CHALLENGE_KEY_PLACEHOLDER";

        #endregion

        private static string ParseResponse(string xml)
        {
            // Logs at most the first 120 characters of the reply.
            if (xml.Length > 120)
                Trace.WriteLine("LtwParRes-DEB: " + xml.Substring(0, 120));
            else
                Trace.WriteLine("LtwParRes-DEB: " + xml);

            if (xml.Length == 0)
            {
                throw new LogiTermServerException("Server returned an empty string. The request may have timed out while waiting for the server to respond.");
            }

            if (xml.StartsWith(_errHeader))
            {
                // The error text is taken by removing the fixed wrapper tags with string
                // replacement rather than by parsing.
                string msg = xml.Replace(string.Format("{0}<{1}>", _errHeader, _errNdName), "")
                                .Replace(string.Format("</{0}></{1}>", _errNdName, _errHdName), "");
                // Two known count-related server errors are turned into "0" instead of an
                // exception.
                if (msg.Contains("Unable to determine terminology record count"))
                {
                    Trace.WriteLine(xml);
                    return "0";
                }
                else if (msg.Contains("Unable to determine the number of words for database"))
                {
                    Trace.WriteLine(xml);
                    return "0";
                }
                else
                {
                    throw new LogiTermServerException("LTWHTTP - Error - " + msg);
                }
            }
            else if (xml.StartsWith(_rspHeader))
            {
                using (StringReader strRdr = new StringReader(xml))
                {
                    XmlReader rdr = XmlReader.Create(strRdr);
                    XmlDocument doc = new XmlDocument();

                    try
                    {
                        // If loading fails, the fallback below strips the wrapper strings and
                        // returns the rest unparsed.
                        doc.Load(rdr);
                    }
                    catch (XmlException ex)
                    {
                        Trace.WriteLine("WARNING: Error while loading server response.\r\n" + ex + "\r\nWill attempt to extract data via string manipulation...");
                        return xml.Replace(string.Format("{0}<{1}>", _rspHeader, _rspNdName), "")
                                  .Replace(string.Format("</{0}></{1}>", _rspNdName, _rspHdName), "");
                    }

                    XmlElement root = doc[_rspHdName];
                    // The first child must be the Response element. Its InnerXml keeps any nested
                    // markup, so "<a>1</a>" comes back as markup, not as text.
                    if (root.HasChildNodes && root.FirstChild.Name == _rspNdName)
                    {
                        var inner = root[_rspNdName].InnerXml;

                        if (inner.Length == 0) //The server returned an empty response
                        {
                            Trace.WriteLine("WARNING: The server returned an empty response.");
                        }

                        return inner;
                    }
                    else
                        throw new Exception("Developer level error! The server returned xml with a 'LogiTermXMLResponse' root node but no 'Message' child node. If you are seeing this message, the devellopers are not doing their jobs properly.");
                }
            }
            else
                throw new LogiTermServerException("Server returned a non-xml response: " + (xml.Length > 120 ? xml.Substring(0, 120) : xml));
        }

        /// <summary>
        /// Builds a 65-character lowercase string: the loop runs while the length is at most 64.
        /// Bytes of 234 or more are discarded because 234 is 9 × 26, so every letter is equally
        /// likely.
        /// </summary>
        private static string GenerateChallenge()
        {
            StringBuilder strBuilder = new StringBuilder();

            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                var buffer = new byte[1];
                while (strBuilder.Length <= 64)
                {
                    rng.GetBytes(buffer);
                    if (buffer[0] < 234)
                        strBuilder.Append((char)('a' + buffer[0] % 26));
                }
            }

            return strBuilder.ToString();
        }

        private static string GenerateChallengeResponse(string sChallenge)
        {
            // Hashes the challenge followed by the constant key with the project's SHA256 helper,
            // then renders the digest as hex.
            var hashBytes = SHA256.ComputeHash(sChallenge + _challengeKey);
            return DisplayBytes(hashBytes);
        }

        private static string DisplayBytes(byte[] bytes, bool uCase = false)
        {
            // Two digits per byte, so 0x0A becomes "0a" and a 32-byte digest gives 64 characters.
            var formatStr = uCase ? "X2" : "x2";
            var display = new StringBuilder();
            foreach (var byteval in bytes) display.Append(byteval.ToString(formatStr));

            return display.ToString();
        }
        #endregion

    }

}
