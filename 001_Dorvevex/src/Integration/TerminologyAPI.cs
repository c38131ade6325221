/*
 * Gives typed access to terminology records on top of LogiTermWebServer. TerminologyAPI owns one
 * server wrapper for a single URI, sends every call through it, and turns the XML replies into
 * ModuleReference and TerminologyRecord objects. A record travels as a record element with a uuid
 * attribute and one child element per field: TerminologyRecord parses that shape, and its ToString
 * writes it back with each field's content in CDATA. Search parameters are flattened into one
 * "field|query" string joined by "###". Failure shows up as the reply "ERR", which leads to an
 * exception or an empty module list, or as any reply other than "OK", which leads to false.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Text;

namespace Dorvevex.Integration
{
    /// <summary>
    /// Pairs a module's name with its hash code. Both setters are internal, so outside code gets
    /// filled instances only from GetModuleList, which reads them from the Name and Code elements.
    /// </summary>
    public class ModuleReference
    {
        String _moduleName = string.Empty;
        String _hashCode = string.Empty;

        internal ModuleReference() { }

        public String ModuleName
        {
            get
            {
                return _moduleName;
            }
        }

        internal void SetModuleName(string name)
        {
            _moduleName = name;
        }

        public string HashCode
        {
            get
            {
                return _hashCode;
            }
        }

        internal void SetModuleHashCode(string hashCode)
        {
            _hashCode = hashCode;
        }
    }

    /// <summary>
    /// Représente un enregistrement de terminologie.
    /// La propriété TerminologyFields contient les "termes" dans un Dictionnaire.
    /// Le reste est du type string. Le champ Name est le Key.
    /// </summary>
    public class TerminologyRecord
    {
        /// <summary>
        /// Keyed by field name; because TerminologyField lowercases Name, keys built from parsed
        /// XML are lowercase.
        /// </summary>
        public Dictionary<String, TerminologyField> TerminologyFields;
        /// <summary>
        /// Set only by the hash and XML constructors and null after the parameterless one, in which
        /// case ToString writes an empty uuid attribute.
        /// </summary>
        String _hashCode;

        public string HashCode
        {
            get
            {
                return _hashCode;
            }
        }

        public TerminologyRecord()
        {
            TerminologyFields = new Dictionary<string, TerminologyField>();
        }

        /// <summary>
        /// The given dictionary is stored by reference, so later changes the caller makes to it
        /// show up in the record.
        /// </summary>
        public TerminologyRecord(string hash, Dictionary<string, TerminologyField> fields)
        {
            _hashCode = hash;
            TerminologyFields = fields;
        }

        /// <summary>
        /// The root element must carry a uuid attribute, or reading its Value throws. Each child
        /// element becomes a field named after the element, holding its inner text with trailing
        /// whitespace trimmed, and a repeated element name makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public TerminologyRecord(String xmlRecord)
        {
            TerminologyFields = new Dictionary<string, TerminologyField>();

            XmlDocument xDoc = TerminologyAPI.GetXMLDoc(xmlRecord);

            XmlNodeList recordFields = xDoc.DocumentElement.ChildNodes;

            _hashCode = xDoc.DocumentElement.Attributes["uuid"].Value;

            TerminologyFields = new Dictionary<string, TerminologyField>();

            foreach (XmlNode entry in recordFields)
            {
                TerminologyField tField = new TerminologyField(entry.Name, entry.InnerText, "", "");
                TerminologyFields.Add(tField.Name, tField);
            }
        }

        public override String ToString()
        {
            StringBuilder sbXml = new StringBuilder(500);
            sbXml.Append("<record uuid=\"" + this.HashCode + "\">");

            foreach (KeyValuePair<string, TerminologyField> tField in TerminologyFields)
            {
                // Content goes inside CDATA so '<' and '&' need no escaping, and the key becomes
                // the element name; for example, field "term" with content "a<b" gives
                // <term><![CDATA[a<b]]></term>.
                sbXml.Append("<" + tField.Key + "><![CDATA[" + tField.Value.Content + "]]></" + tField.Key + ">");
            }

            sbXml.Append("</record>");

            return sbXml.ToString();
        }
    }

    /// <summary>
    /// Représente un champ de terminologie (c.a.d un terme) dans un enregistrement TerminologyRecord.
    /// </summary>
    public class TerminologyField
    {
        String _name = string.Empty;
        string _content = string.Empty;
        string _language = string.Empty;
        string _type = string.Empty;

        /// <summary>
        /// This constructor, used when parsing, trims trailing whitespace from content, and a null
        /// content throws from TrimEnd. The public two-argument constructor keeps content as given
        /// and leaves language and type empty.
        /// </summary>
        internal TerminologyField(String name, String content, String language, String type)
        {
            Name = name;
            _content = content.TrimEnd();
            _language = language;
            _type = type;
        }

        public TerminologyField(String name, String content)
        {
            Name = name;
            _content = content;
        }

        public TerminologyField() { }

        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Lowercased with the invariant culture, so "Term" and "TERM" give the same
                // dictionary key; assigning null throws.
                _name = value.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public String Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
            }
        }

        public String Language
        {
            get
            {
                return _language;
            }
        }

        public String FieldType
        {
            get
            {
                return _type;
            }
        }
    }

    /// <summary>
    /// Represents a query parameter to be used when querying the terminology API.
    /// </summary>
    public class SearchParameter
    {
        string _FieldName = string.Empty;
        string _Query = string.Empty;
        string _QueryType  = string.Empty;
        
        public SearchParameter() { }

        /// <summary>
        /// The queryType argument is discarded, and only field name and query are kept.
        /// </summary>
        [Obsolete("This constructor is obsolete. Please use SearchParameter(string fieldName, string query) instead.")]
        public SearchParameter(string fieldName, string queryType, string query) : this(fieldName, query) { }

        public SearchParameter(string fieldName, string query)
        {
            _FieldName = fieldName;
            _Query = query;
        }

        public string FieldName
        {
            get
            {
                return _FieldName;
            }
            set
            {
                _FieldName = value;
            }
        }

        public string Query
        {
            get
            {
                return _Query;
            }
            set
            {
                _Query = value;
            }
        }

        [Obsolete("This property is obsolete. Setting a value on this property no longer has any effect on the way the search parameter will be interpreted by the API")]
        public string QueryType
        {
            get
            {
                return _QueryType;
            }
            set
            {
                _QueryType = value;
            }
        }
    }

    public class TerminologyAPI
    {
        /// <summary>
        /// Kept alongside the wrapper built from it, which carries every request this class makes.
        /// </summary>
        private Uri sURL;
        private LogiTermWebServer oLTW;

        /// <summary>
        /// Parses the whole string with default XmlReader settings; malformed text throws
        /// XmlException, which none of the callers here catch.
        /// </summary>
        internal static XmlDocument GetXMLDoc(String sXML)
        {
            XmlDocument xDoc = new XmlDocument();
            using (StringReader sReader = new StringReader(sXML))
            {
                XmlReader xmlr = XmlReader.Create(sReader);
                xDoc.Load(xmlr);
            }
            return xDoc;
        }

        public TerminologyAPI(string ServiceURL)
            : this(new Uri(ServiceURL))
        {}
        
        public TerminologyAPI(Uri ServiceUri)
        {
            sURL = ServiceUri;
            oLTW = new LogiTermWebServer(sURL);
        }

        public Dictionary<String, ModuleReference> GetModuleList()
        {
            Dictionary<String, ModuleReference> oModuleList = new Dictionary<string, ModuleReference>();

            string sRetour = oLTW.GetModuleList();
            // An "ERR" reply gives an empty dictionary rather than an exception.
            if (sRetour != "ERR")
            {
                //controle sur le résultat

                ModuleReference oMod = null;

                XmlDocument xDoc = GetXMLDoc(sRetour);
                XmlNodeList List = xDoc.SelectNodes("//ModuleList/Module");

                foreach (XmlNode node in List)
                {
                    oMod = new ModuleReference();

                    // Only modules whose Base is "termino_modules" and whose ModeWeb is "1" are
                    // kept. A Module without one of these child elements throws
                    // NullReferenceException, and two kept modules with the same Name make Add
                    // throw.
                    if ((node["Base"].InnerText == "termino_modules") && (node["ModeWeb"].InnerText == "1"))
                    {
                        oMod.SetModuleName(node["Name"].InnerText);
                        oMod.SetModuleHashCode(node["Code"].InnerText);
                        oModuleList.Add(oMod.ModuleName, oMod);
                    }
                }

            }

            return oModuleList; // On retourne un Dictionnaire

        }

        public List<TerminologyRecord> GetTerminologyRecords(ModuleReference moduleRef)
        {
            return GetTerminologyRecords(moduleRef.HashCode);
        }

        public List<TerminologyRecord> GetTerminologyRecords(String ModuleHashCode)
        {
            string sRetour = oLTW.GetTerminologyRecords(ModuleHashCode);

            List<TerminologyRecord> recordList = new List<TerminologyRecord>();

            XmlDocument xDoc = GetXMLDoc(sRetour);
            // No "ERR" check here: a reply that is not XML throws from the parser, and XML without
            // Records/record elements gives an empty list.
            XmlNodeList List = xDoc.SelectNodes("//Records/record");

            foreach (XmlNode node in List)
            {
                recordList.Add(new TerminologyRecord(node.OuterXml));
            }

            return recordList;
        }

        public List<TerminologyRecord> SearchTerminologyRecords(ModuleReference moduleRef, ICollection<SearchParameter> Params)
        {
            return SearchTerminologyRecords(moduleRef.HashCode, Params);
        }

        public List<TerminologyRecord> SearchTerminologyRecords(string ModuleHashCode, ICollection<SearchParameter> Params)
        {
            // An empty collection is rejected here; a null collection throws
            // NullReferenceException on Count.
            if (Params.Count == 0)
            {
                throw (new ArgumentException("API - The Search query must have at least one parameter."));
            }

            StringBuilder queryParameters = new StringBuilder();

            foreach (SearchParameter param in Params)
            {
                queryParameters.AppendFormat("{0}|{1}###", param.FieldName, param.Query);
            }

            // Drops the final "###"; for example, ("term","cat") and ("lang","fr") give
            // "term|cat###lang|fr".
            String Query = queryParameters.ToString().Substring(0, queryParameters.Length - 3);

            string sRetour = oLTW.SearchTerminologyRecords(ModuleHashCode, Query);

            List<TerminologyRecord> recordList = new List<TerminologyRecord>();

            XmlDocument xDoc = GetXMLDoc(sRetour);
            XmlNodeList List = xDoc.SelectNodes("//Records/record");

            foreach (XmlNode node in List)
            {
                recordList.Add(new TerminologyRecord(node.OuterXml));
            }

            return recordList;

        }

        public TerminologyRecord GetTerminologyRecord(ModuleReference moduleRef, string recordHashCode)
        {
            return GetTerminologyRecord(moduleRef.HashCode, recordHashCode);
        }

        public TerminologyRecord GetTerminologyRecord(String ModuleHashCode, String RecordHashCode)
        {
            string sRetour = oLTW.GetTerminologyRecord(ModuleHashCode, RecordHashCode);

            // "ERR" raises TerminologyApiException; any other reply is parsed as a record element,
            // so a non-XML reply throws from the parser instead.
            if (sRetour != "ERR")
            {
                return new TerminologyRecord(sRetour);
            }
            else
                throw new TerminologyApiException("Unable to get the specified Terminology Record");
        }

        public string CreateTerminologyRecord(ModuleReference moduleRef, TerminologyRecord record)
        {
            return CreateTerminologyRecord(moduleRef.HashCode, record);
        }

        public string CreateTerminologyRecord(String ModuleHashCode, TerminologyRecord Record)
        {
            // The record is serialized with ToString, and any reply other than "ERR" is returned
            // to the caller as is.
            String sRetour = oLTW.CreateTerminologyRecord(ModuleHashCode, Record.ToString());

            if (sRetour != "ERR")
            {
                return sRetour;
            }
            else
                throw new TerminologyApiException("Unable to create the specified Terminology Record.");
        }

        public string UpdateTerminologyRecord(ModuleReference moduleRef, string RecordHashCode, TerminologyRecord Record)
        {
            return UpdateTerminologyRecord(moduleRef.HashCode, RecordHashCode, Record);
        }

        public string UpdateTerminologyRecord(String ModuleHashCode, String RecordHashCode, TerminologyRecord Record)
        {
            String sRetour = oLTW.UpdateTerminologyRecord(ModuleHashCode, RecordHashCode, Record.ToString());

            if (sRetour != "ERR")
            {
                return sRetour;
            }
            else
                throw new TerminologyApiException("Unable to update the specified Terminology Record.");
        }

        public bool DeleteTerminologyRecord(ModuleReference moduleRef, string RecordHashCode)
        {
            return DeleteTerminologyRecord(moduleRef.HashCode, RecordHashCode);
        }

        public bool DeleteTerminologyRecord(String ModuleHashCode, String RecordHashCode)
        {
            String sRetour = oLTW.DeleteTerminologyRecord(ModuleHashCode, RecordHashCode);

            // Only "OK" gives true; "ERR" or any other reply gives false with no exception, unlike
            // create and update.
            if (sRetour == "OK")
                return true;
            else
                return false;
        }

        public bool EmptyTerminologyModule(ModuleReference moduleRef)
        {
            return EmptyTerminologyModule(moduleRef.HashCode);
        }

        public bool EmptyTerminologyModule(String ModuleHashCode)
        {
            String sRetour = oLTW.EmptyTerminologyModule(ModuleHashCode);

            if (sRetour == "OK")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same rule as delete: true only on the exact reply "OK".
        /// </summary>
        public bool FlushAllIndexes()
        {
            String sRetour = oLTW.FlushAllIndexes();

            if (sRetour == "OK")
                return true;
            else
                return false;
        }

    }
}
