/*
 * Wraps a remote server behind one method per operation. Each method builds a Request element
 * whose type attribute names the operation and sends it through the single ServerApiRequestManager
 * made in the constructor. It then returns the reply text, a form parsed from it, or a response
 * stream. Most methods return the reply unchanged, while a few interpret it: they compare it with
 * "OK", split it on semicolons or lines, or turn "&amp;" back into "&". The Windows-authentication
 * calls first call Authorize on the manager and send their request only when that succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dorvevex.Net;
using Dorvevex.Globalization;
using Dorvevex.Security.Cryptography;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Globalization;
using CultureInfo = System.Globalization.CultureInfo;
using System.Net;

namespace Dorvevex.Integration
{
    /// <summary>
    /// Class wrapper pour le serveur web LogiTerm
    /// </summary>
    public class LogiTermWebServer
    {
        /// <summary>
        /// The one request manager every method sends through. It is set only in the constructor,
        /// so all requests go to the URI given at construction.
        /// </summary>
        private ServerApiRequestManager _svr;

        /// <summary>
        /// Parses the string into a Uri and delegates; a malformed string makes the Uri constructor
        /// throw before any manager exists.
        /// </summary>
        public LogiTermWebServer(String svrUrl)
            :this(new Uri(svrUrl))
        {
        }

        public LogiTermWebServer(Uri svrUri)
        {
            _svr = new ServerApiRequestManager(svrUri);
        }

        /// <summary>
        /// rqXml is placed between the Request tags exactly as given, so it must already be
        /// well-formed XML content; the reply comes back unchanged.
        /// </summary>
        public String UpdateTransMem(String rqXml)
        {
            string sRetour = _svr.GetResponse("<Request type=\"UpdateTransMem\">" + rqXml + "</Request>");

            return sRetour;
        }

        public String GetServerMetadata()
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetServerMetadata\"></Request>");

            return sRetour;
        }
        
        public String GetLatestClientVersion()
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetLatestClientVersion\"></Request>");

            return sRetour;
        }
        
        public bool UserLogin(string sUsername, string sPassword)
        {
            // Username and password are escaped before they go into the XML, so a value
            // holding '<' or '&' leaves the request markup intact. The HashingTechnique element tells
            // the server which hashing the client expects.
            string sRetour = _svr.GetResponse("<Request type=\"UserLogin\"><Username>" + System.Security.SecurityElement.Escape(sUsername) + "</Username><Password>" + System.Security.SecurityElement.Escape(sPassword) + "</Password><HashingTechnique>SHA256</HashingTechnique></Request>");

            // Only the exact reply "OK" counts as a successful login; any other text, including an
            // error message or an empty reply, gives false.
            if (sRetour == "OK")
                return true;
            else
                return false;
        }

        // Returns: -1 if windows authentication is unsuccessful
        //           0 if no user is associated with the windows username
        //           1 if successful
        public int UserLoginWinAuth()
        {
            // Authorize runs first, and when it fails the UserLoginWA request is never sent.
            if (_svr.Authorize())
            {
                string sRetour = _svr.GetResponse("<Request type=\"UserLoginWA\"></Request>");

                if (sRetour == "OK")
                    return 1;
                else
                    return 0;
            }
            else
                return -1;
        }

        public string GetUserInfoSAML(CookieContainer cookies)
        {
            // The only call that hands a CookieContainer to the manager; the preceding arguments
            // are spelled out because the container comes after them in GetResponse's parameter
            // list.
            return _svr.GetResponse("<Request type=\"GetUserInfoSAML\"></Request>", false, "", false, false, 360000, cookies);
        }

        public String GetTerminologySchema()
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetTerminologyTemplate\"></Request>");

            return sRetour;
        }

        public String GetModuleList()
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetModuleList\"></Request>");

            return sRetour;
        }

        public String GetModuleAndComponentsList()
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetModuleAndComponentsList\"></Request>");

            return sRetour;
        }

        public string GetInclusionExclusionRules()
        {
            return _svr.GetResponse("<Request type=\"GetInclusionExclusionRules\"></Request>");
        }

        public string GetBitextRecord(string modHash, string fileHash, string bloc, string src, string tgt, string smid)
        {
            // The six values are inserted as given, in the order LangSrc, LangDest, Module, Hash,
            // Bloc, Rep; note that src fills LangSrc, tgt fills LangDest and smid fills Rep.
            return _svr.GetResponse("<Request type=\"GetBitextRecord\"><LangSrc>" + src + "</LangSrc><LangDest>" + tgt + "</LangDest><Module>" + modHash +
                                    "</Module><Hash>" + fileHash + "</Hash><Bloc>" + bloc + "</Bloc><Rep>" + smid + "</Rep></Request>");
        }

        public String GetUserInfo(string sUsername)
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetUserInfo\"><Username>" + System.Security.SecurityElement.Escape(sUsername) + "</Username></Request>");

            return sRetour;
        }

        public String GetUserInfoWinAuth()
        {
            // When Authorize fails, the literal "ERR" is returned and no GetUserInfoWA request is
            // sent.
            if(_svr.Authorize())
            {
                string sRetour = _svr.GetResponse("<Request type=\"GetUserInfoWA\"></Request>");
                return sRetour;
            }
            else
            {
                return "ERR";
            }
        }

        public String GetDictionary(String sModule, String sFields, String sPath)
        {
            // The type string GetDictionnary is what the server receives, so changing its spelling
            // changes the requested operation; true and sPath are passed on to GetResponse.
            return _svr.GetResponse("<Request type=\"GetDictionnary\"><Module>" + sModule + "</Module><Fields>" + sFields + "</Fields></Request>", true, sPath);
        }

        public Stream GetDictionaryTerms(string modules, string lang)
        {
            // The manager's stream is handed straight to the caller, which is then responsible for
            // reading and disposing it.
            return _svr.GetResponseStream("<Request type=\"GetDictionnaryTerms\"><Module>" + modules + "</Module><Lang>" + lang + "</Lang></Request>");
        }

        public Stream GetDictionaryStream(string modules, string src, string tgt, string excludedDoms, string exclusiveDoms = null)
        {
            // When exclusiveDoms is left null, string concatenation turns it into an empty string,
            // so the request carries an empty DomP element.
            return _svr.GetResponseStream("<Request type=\"GetDictionnary\"><Module>" + modules + "</Module><Src>" + src + "</Src><Tgt>" + tgt + "</Tgt><DomX>" + excludedDoms + "</DomX><DomP>" + exclusiveDoms + "</DomP></Request>");
        }

        public string GetLogiTransMatches(char modType, String sModules, int minScore, string sLD, string sLA, string sPhrases, int pageSz, int maxFails, bool includeDuplicates = false)
        {
            // MinScore is formatted with the invariant culture, sPhrases is Base64-encoded before
            // insertion, modType goes in as a single character, and bool.ToString writes
            // IncludeDuplicates as "True" or "False".
            return _svr.GetResponse("<Request type=\"GetLogiTransMatches\"><Base>" + modType + "</Base><Modules>" + sModules + "</Modules><MinScore>" + minScore.ToString(CultureInfo.InvariantCulture) + "</MinScore><LD>" + sLD + "</LD><LA>" + sLA + "</LA><Phrases>" + Base64.EncodeBase64(sPhrases) + "</Phrases><PageSz>" + pageSz.ToString() + "</PageSz><MaxFails>" + maxFails.ToString() + "</MaxFails><IncludeDuplicates>" + includeDuplicates.ToString() + "</IncludeDuplicates></Request>", false, "", false, true, 3600000);
        }

        public String AddTermField(Language lang)
        {
            // Only the language's LangCode is sent.
            return _svr.GetResponse("<Request type=\"AddTerminologyField\"><LanguageCode>" + lang.LangCode + "</LanguageCode></Request>");
        }

        #region "SelectionList"

        public String SetSelectionList(string sListIdentifier, string sListName, string sListContent)
        {
            // Identifier and name have only '&' replaced with "&amp;", while the list content is
            // Base64-encoded instead, so line breaks and markup in it are not read as part of the
            // request.
            string sRetour = _svr.GetResponse("<Request type=\"SetSelectionList\">" + 
                "<ListIdentifier>" + sListIdentifier.Replace("&", "&amp;") + "</ListIdentifier>" + 
                "<ListName>" + sListName.Replace("&", "&amp;") + "</ListName>" + 
                "<ListContent>" + Dorvevex.Security.Cryptography.Base64.EncodeBase64(sListContent) + "</ListContent>" +
                "</Request>");

            return sRetour;
        }

        public String[] GetSelectionList(string sListIdentifier)
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetSelectionList\">" +
                "<ListIdentifier>" + sListIdentifier.Replace("&", "&amp;") + "</ListIdentifier>" +
                "</Request>");
            // Undoes the ampersand escaping on the whole reply before splitting, so a line "A
            // &amp; B" becomes the item "A & B".
            sRetour = sRetour.Replace("&amp;", "&");
                        
            // Each line of the reply becomes one array element.
            return ParseSelectionListData(sRetour);
        }

        public String GetAllSelectionLists()
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetAllSelectionLists\"></Request>");
            return sRetour;
        }

        #endregion

        #region "Configuation Import"

        public String ImportConfiguration(String sContenuXML)
        {
            // The configuration XML is Base64-encoded so its own markup sits inside the Config
            // element as plain text.
            String sRetour = _svr.GetResponse("<Request type=\"ImportConfiguration\"><Config>" + 
                Dorvevex.Security.Cryptography.Base64.EncodeBase64(sContenuXML) + "</Config></Request>");

            return sRetour;
        }        
        
        #endregion

        public String SetLanguesBT(string sLangues)
        {
            string sRetour = _svr.GetResponse("<Request type=\"SetLanguesBT\"><Langues>" + sLangues + "</Langues></Request>");

            return sRetour;
        }
        
        public Language[] GetLanguesBT()
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetLanguesBT\"></Request>");

            // An empty reply yields an empty array; otherwise the reply is split on ';', so
            // "fr;en" gives two codes for Languages.FromLangCodes.
            if(sRetour.Length > 0) 
            {
                return Languages.FromLangCodes(sRetour.Split(';'));
            }

            return new Language[0];
        }

        public string GetTotalWords(string sBase)
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetTotalWords\"><Base>" + sBase + "</Base></Request>");

            return sRetour;
        }

        public string GetTableContent(string sTable)
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetTableContent\"><Table>" + sTable + "</Table></Request>");

            // Only "&amp;" is un-escaped. Other entities are left as they arrive.
            return sRetour.Replace("&amp;", "&");
        }

        public string ClearTable(string sTable)
        {
            string sRetour = _svr.GetResponse("<Request type=\"ClearTable\"><Table>" + sTable + "</Table></Request>");

            return sRetour;
        }

        public string CreateProDb()
        {
            string sRetour = _svr.GetResponse("<Request type=\"CreateProDB\"></Request>");

            return sRetour;
        }

        public string UpdateProDb()
        {
            string sRetour = _svr.GetResponse("<Request type=\"UpdateProDb\"></Request>");

            return sRetour;
        }

        public string IsLiveConnection()
        {
            // The operation sent is IsAnybodyHome, and the reply is returned as text for the
            // caller to interpret.
            string sRetour = _svr.GetResponse("<Request type=\"IsAnybodyHome\"></Request>");

            return sRetour;
        }

        #region "Terminology API"

        public string GetTerminologyRecord(string sModule, string sHash)
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetTerminologyRecord\">" +
                "<Module>" + sModule + "</Module>" +
                "<Hash>" + sHash + "</Hash>" +
                "</Request>");

            return sRetour;
        }

        public string GetTerminologyRecords(string sModule)
        {
            string sRetour = _svr.GetResponse("<Request type=\"GetTerminologyRecords\">" +
                "<Module>" + sModule + "</Module>" +
                "</Request>");

            return sRetour;
        }

        public string SearchTerminologyRecords(string sModule, string sQuery)
        {
            // Only the query is escaped with SecurityElement.Escape; the module value is inserted
            // as given.
            string sRetour = _svr.GetResponse("<Request type=\"SearchTerminologyRecords\">" +
                "<Module>" + sModule + "</Module>" +
                "<Query>" + System.Security.SecurityElement.Escape(sQuery) + "</Query>" +
                "</Request>");

            return sRetour;
        }

        public string CreateTerminologyRecord(string sModule, string sRecord)
        {
            // sRecord is inserted without encoding, so it must be XML; TerminologyAPI passes
            // TerminologyRecord.ToString() here.
            string sRetour = _svr.GetResponse("<Request type=\"CreateTerminologyRecord\">" +
                "<Module>" + sModule + "</Module>" +
                "<RecordXML>" + sRecord + "</RecordXML>" +
                "</Request>");

            return sRetour;
        }

        public string UpdateTerminologyRecord(string sModule, string sHash, string sRecord)
        {
            string sRetour = _svr.GetResponse("<Request type=\"UpdateTerminologyRecord\">" +
                "<Module>" + sModule + "</Module>" +
                "<Hash>" + sHash + "</Hash>" +
                "<RecordXML>" + sRecord + "</RecordXML>" +
                "</Request>");

            return sRetour;
        }

        public string DeleteTerminologyRecord(string sModule, string sHash)
        {
            string sRetour = _svr.GetResponse("<Request type=\"DeleteTerminologyRecord\">" +
                "<Module>" + sModule + "</Module>" +
                "<Hash>" + sHash + "</Hash>" +
                "</Request>");

            return sRetour;
        }

        public string EmptyTerminologyModule(string sModule)
        {
            string sRetour = _svr.GetResponse("<Request type=\"EmptyTerminologyModule\">" +
                "<Module>" + sModule + "</Module>" +
                "</Request>");

            return sRetour;
        }

        public string FlushAllIndexes()
        {
            string sRetour = _svr.GetResponse("<Request type=\"FlushAllIndexes\">" +
                "</Request>");

            return sRetour;
        }
        #endregion

        #region "Private Methods Section"

        /// <summary>
        /// StringReader ends a line at "\r\n", "\n" or "\r", and the Peek check stops at end of
        /// text, so an empty string yields an empty array. "a\nb\n" gives two items with no empty
        /// last one, while "a\n\nb" gives "a", "" and "b".
        /// </summary>
        private static String[] ParseSelectionListData(String listData)
        {
            System.Collections.Generic.List<string> items = new System.Collections.Generic.List<string>();

            using (StringReader reader = new StringReader(listData))
            {
                // Loop over the lines in the string.                
                while (reader.Peek() != -1)
                {
                    string sLine = reader.ReadLine();
                    items.Add(sLine);
                }
            }
            return items.ToArray();          
        }

        #endregion
    }
}
