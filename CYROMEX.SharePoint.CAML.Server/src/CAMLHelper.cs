namespace CYROMEX.SharePoint.CAML.Server
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Xml;
    using Microsoft.SharePoint;
    using UtilityFunctions;
    #region Class declaration

    ///<summary>
    ///This class is used for executing CAML queries against the SharePoint backend. It
    ///contains a constructor that takes a path to a .caml file, and all connection
    ///info is contained within this file in the form of a CAML comment.
    ///</summary>
    public class CAMLHelper : IDisposable
    {
        #region Member Variables
        private string _uriVirtualServer;

        private string _connectionType;
        private bool _isCustomCredentials;
        private string _userName;
        private string _password;
        private string _domain;

        private string _listName;
        private string _listGuid;

        private string _camlFile;
        private XmlDocument _camlDocument;
        private SPSite _site;
        private SPWeb _web;
        #endregion
        #region Constructor
        ///<summary>Alternate Constructor that doesn't use the .caml file.</summary>
        public CAMLHelper(string uriVirtualServer, string listName, XmlDocument camlDocument)
        {
            // set the member variables 
            _uriVirtualServer = uriVirtualServer;
            _listName = listName;
            _camlDocument = camlDocument;
        }

        ///<summary>Constructor that takes the path and filename of a .caml file.</summary>
        public CAMLHelper(string pathToCAMLFile)
        {
            // set memeber variables
            _camlFile = pathToCAMLFile;

            // load the CAML file so we can get the URL, etc.
            _camlDocument = CYROMEX.UtilityFunctions.CAML.OpenCAMLFile(_camlFile, ref _connectionType, ref _uriVirtualServer
                , ref _isCustomCredentials, ref _userName, ref _password, ref _domain, ref _listName, ref _listGuid);

        }

        /// <summary>
        /// Opened once on first use and cached with the SPSite it came from until Dispose is
        /// called.
        /// </summary>
        private SPWeb Web
        {
            get
            {
                if (_web == null)
                {
                    _site = new SPSite(this._uriVirtualServer);
                    _web = _site.OpenWeb();
                }
                return _web;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Executes the current query and returns the query results as XML.
        /// </summary>
        /// <returns></returns>
        public string ExecuteXmlQuery()
        {
            SPListItemCollection spItemColl = this.GetItems((XmlDocument)_camlDocument.Clone());
            if (spItemColl != null)
            {
                // A null collection gives null here rather than an empty XML string.
                return spItemColl.Xml;
            }
            return null;
        }

        /// <summary>
        /// Executes the query using the current connection information, and returns the results
        /// in a datatable. This method is used when the query has no parameters.
        /// </summary>
        /// <returns></returns>
        public DataTable ExecuteQuery()
        {
            // make sure the document isn't null

            if (_camlDocument == null) return null;

            // Parameter placeholders are not substituted on this path; GetItems still fills in
            // date/time parameters.
            SPListItemCollection spItemColl = this.GetItems((XmlDocument)_camlDocument.Clone());
            if (spItemColl != null)
            {
                return spItemColl.GetDataTable();
            }
            return null;
        }

        /// <summary>
        /// Executes the query using the current connection information, and returns the results
        /// in a datatable. This method is used when the query has parameters.
        /// </summary>
        /// <returns></returns>
        public DataTable ExecuteQuery(List<CamlParameter> camlParameters)
        {
            // make sure the document isn't null
            if (_camlDocument == null) return null;

            // replace each parameter in a copy of the query with the parameter value, so the
            // placeholders stay in the document for the next run
            XmlDocument camlDocument = (XmlDocument)_camlDocument.Clone();
            XmlNode valueNode;
            // Each parameter object is changed in place, so the caller's list keeps the bracketed
            // names afterwards.
            foreach (CamlParameter parm in camlParameters)
            {
                // put the parameter name in brackets
                if (!parm.ParameterName.StartsWith("[") && !parm.ParameterName.EndsWith("]"))
                {
                    // Brackets are added only when the name has neither bracket: "Start" becomes
                    // "[Start]", while "[Start" is left as it is and will not match a "[Start]"
                    // placeholder.
                    parm.ParameterName = "[" + parm.ParameterName + "]";
                }

                // search the document for the parameter name
                valueNode = camlDocument.SelectSingleNode("//Value [. = '" + parm.ParameterName + "']");

                // set the parameter value 
                if (valueNode != null)
                {
                    // Only the first Value element whose text equals the bracketed name is
                    // replaced; a placeholder used twice keeps its second occurrence unfilled.
                    valueNode.InnerText = parm.ParameterValue;
                }
            }

            SPListItemCollection spItemColl = this.GetItems(camlDocument);
            if (spItemColl != null)
            {
                return spItemColl.GetDataTable();
            }
            return null;
        }

        // make sure all required CAMLHelper objects are set before querying the selected list
        private void ValidateArguments()
        {
            // Only null is rejected; an empty URL or list name gets through and fails later inside
            // SharePoint.
            if (this._uriVirtualServer == null)
            {
                throw new ApplicationException("URL to virtual Server is invalid.");
            }
            if (this._listName == null)
            {
                throw new ApplicationException("List name is invalid.");
            }
        }

        /// <summary>
        /// Disposes the SPWeb and SPSite that Web opened.
        /// </summary>
        public void Dispose()
        {
            if (_web != null)
            {
                _web.Dispose();
                _site.Dispose();
                _web = null;
            }
        }
        #endregion // Public Methods

        #region Private Methods
        /// <summary>
        /// Takes the values in the helper fields and the given copy of the query document, and
        /// queries the list through the SharePoint object model.
        /// </summary>
        /// <returns>A SPListItemCollection containing the query results.</returns>
        private SPListItemCollection GetItems(XmlDocument camlDocument)
        {
            // make sure the XmlDocumernt, list name, and url are populated
            this.ValidateArguments();

            SPListItemCollection spItemColl = null;

            // replace the query parameters with their values 
            CYROMEX.SharePoint.CAML.Server.Builder builder = new CYROMEX.SharePoint.CAML.Server.Builder(camlDocument);
            // Date/time parameters are resolved on every run, even when the caller supplied no
            // parameters.
            List<CamlParameter> camlParameters = builder.GetEmptyParameterStructure();

            if (camlParameters != null && camlParameters.Count > 0)
            {
                // replace the date/time parameters with their values
                builder.ReplaceDateTimeParameterValues(ref camlParameters);
            }

            // The indexer looks the list up by its title and throws if no list has that title.
            SPList spList = this.Web.Lists[this._listName];

            SPQuery spQuery = new SPQuery();

            XmlNode node = camlDocument.SelectSingleNode("//Query");
            // Without a Query element the whole document is taken as the query body.
            if (node == null)
            {
                spQuery.Query = camlDocument.InnerXml;
            }
            else
            {
                spQuery.Query = node.InnerXml;
            }

            XmlNode viewFieldsNode = camlDocument.SelectSingleNode("//ViewFields");
            if (viewFieldsNode != null)
            {
                spQuery.ViewFields = viewFieldsNode.InnerXml;
            }
            XmlNode queryOptionsNode = camlDocument.SelectSingleNode("//QueryOptions");

            if (queryOptionsNode != null)
            {
                XmlNode optionNode;
                // DatesInUTC
                optionNode = queryOptionsNode.SelectSingleNode("//DateInUtc");
                if (optionNode != null)
                {
                    // Convert.ToBoolean accepts only "True" or "False" in any letter case and
                    // throws a FormatException on anything else.
                    spQuery.DatesInUtc = Convert.ToBoolean(optionNode.InnerText);
                }

                // IncludeMandatoryColumns
                optionNode = queryOptionsNode.SelectSingleNode("//IncludeMandatoryColumns");
                if (optionNode != null)
                {
                    spQuery.IncludeMandatoryColumns = Convert.ToBoolean(optionNode.InnerText);
                }

                // Folder
                optionNode = queryOptionsNode.SelectSingleNode("//Folder");
                if (optionNode != null)
                {
                    // The folder is taken only from the root folder's direct subfolders, by name.
                    SPFolder queryFolder = spList.RootFolder.SubFolders[optionNode.InnerText];
                    spQuery.Folder = queryFolder;
                }
            }

            spItemColl = spList.GetItems(spQuery);
            return spItemColl;
        }
        #endregion

    }
    #endregion
}
