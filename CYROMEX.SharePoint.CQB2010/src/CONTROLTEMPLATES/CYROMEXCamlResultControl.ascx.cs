/*
 * Runs a CAML query against a SharePoint list and shows both a rendering of the query and the
 * items it returns. OnLoad resolves the site, web and list from the List query-string GUID. A
 * caller passes the query parts to GetResult, which saves them in ViewState so that Requery can
 * replay them on a later postback. Depending on the radio buttons, GetResult either builds a code
 * snippet through CodeSnippetHelper or pretty-prints the raw CAML through CamlHelper, and in both
 * cases fills one SPQuery along the way. That SPQuery is then run against the list, and the items
 * are bound to the grid as a DataTable.
 */
using System;
using System.Xml;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using CYROMEX.UtilityFunctions;

namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public partial class CYROMEXCamlResultControl : UserControl
    {
        /// <summary>
        /// These context objects are set again on every request in OnLoad and are not kept in
        /// ViewState, so they are valid only for the current request.
        /// </summary>
        SPSite spServer;
        SPWeb spWeb;
        SPList spList;

        protected override void OnLoad(EventArgs e)
        {
            // Only the first List value is used, and it must be a GUID, since the Guid constructor
            // throws on any other text.
            string[] query = Request.QueryString.GetValues("List");

            spServer = SPControl.GetContextSite(Context);
            spWeb = SPControl.GetContextWeb(Context);
            spList = spWeb.Lists.GetList(new Guid(query[0]), true);
            // The defaults are set on the first request only, so the output choices a user makes
            // survive postbacks: a C# snippet in DataTable form.
            if (!IsPostBack)
            {
                csharpRadioButton.Checked = true;
                datatableRadioButton.Checked = true;
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// This is true as soon as the text box holds any text, which GetResult writes whenever
        /// there was a snippet or some formatted CAML to show.
        /// </summary>
        public bool ShowPreview
        {
            get
            {
                if (CamlTextBox.Text.Length > 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Rebuilds the last query from the parts GetResult saved in ViewState, for instance after
        /// the user switches output options. A key that was never stored gives null, which
        /// GetResult treats as an absent part.
        /// </summary>
        protected void Requery(Object sender, EventArgs e)
        {
            string listId = null;
            if (this.ViewState["ListId"] != null)
                listId = this.ViewState["ListId"].ToString();

            string viewfields = null;
            if (this.ViewState["ViewFields"] != null)
                viewfields = this.ViewState["ViewFields"].ToString();

            string where = null;
            if (this.ViewState["Where"] != null)
                where = this.ViewState["Where"].ToString();

            string orderby = null;
            if (this.ViewState["OrderBy"] != null)
                orderby = this.ViewState["OrderBy"].ToString();

            string queryoptions = null;
            if (this.ViewState["QueryOptions"] != null)
                queryoptions = this.ViewState["QueryOptions"].ToString();

            if (spList == null)
                GetResult(viewfields, orderby, where, queryoptions);
            else
                GetResult(listId, viewfields, orderby, where, queryoptions);
        }

        /// <summary>
        /// The id is stored so that Requery can pass it back. The web and the list are looked up
        /// here only when they are still null, and the list is then taken from this id.
        /// </summary>
        public void GetResult(string spListId, string viewfields, string orderby, string where, string queryoptions)
        {
            this.ViewState["ListId"] = spListId;
            if (spWeb == null)
                spWeb = SPControl.GetContextWeb(Context);

            if (spList == null)
                spList = spWeb.Lists.GetList(new Guid(spListId), true);

            GetResult(viewfields, orderby, where, queryoptions);
        }

        /// <summary>
        /// The parts are saved before anything is built, so a later Requery replays them even if
        /// parsing below throws.
        /// </summary>
        public void GetResult(string viewfields, string orderby, string where, string queryoptions)
        {
            this.ViewState["ViewFields"] = viewfields;
            this.ViewState["OrderBy"] = orderby;
            this.ViewState["Where"] = where;
            this.ViewState["QueryOptions"] = queryoptions;

            // csharpRadioButton picks the snippet style for CodeSnippetHelper, xmlRadioButton
            // switches to the pure CAML branch, and datatableRadioButton is passed to
            // BuildCodeSnippet.
            bool bCreateWithElementsAndAttributes = csharpRadioButton.Checked;

            bool bCreateCAMLCode = xmlRadioButton.Checked;

            bool bCreateDataTable = datatableRadioButton.Checked;

            // Because this is always true, every bPrintXML check below passes.
            bool bPrintXML = true;

            // CAML Default Query
            SPQuery camlQuery = new SPQuery();

            // Build Code Snippet
            if (!bCreateCAMLCode)
            {
                // Append query elements together XML wise...
                string strQ = string.Empty;
                // Where and OrderBy are joined as siblings, for example
                // "<Where>…</Where><OrderBy>…</OrderBy>", which is the form SPQuery.Query takes.
                if (!string.IsNullOrEmpty(where))
                { strQ += where; }

                if (!string.IsNullOrEmpty(orderby))
                { strQ += orderby; }

                // The snippet starts from the query text; view fields and options are appended
                // through AddViewFields and AddQueryOption, and the result is read only at the end
                // of this branch.
                CodeSnippetHelper c = new CodeSnippetHelper(bCreateWithElementsAndAttributes);
                c.BuildCodeSnippet(bCreateDataTable, bPrintXML, strQ);

                // Query is set only when some text was given; otherwise the SPQuery keeps its
                // default.
                if (!string.IsNullOrEmpty(strQ))
                { camlQuery.Query = strQ; }

                if (!string.IsNullOrEmpty(viewfields))
                {
                    if (bPrintXML)
                    {
                        // check for <viewfields> also...
                        XmlDocument vf = new XmlDocument();
                        vf.XmlResolver = null;
                        // Accepts either a bare list of FieldRef elements or one wrapped in
                        // ViewFields. LoadXml needs a single root element, so the text is
                        // loaded inside one.
                        vf.LoadXml("<Root>" + viewfields + "</Root>");
                        // "//ViewFields" finds a wrapper at any depth. When one is present, its
                        // inner FieldRefs replace the text, so "<ViewFields><FieldRef Name='Title'
                        // /></ViewFields>" becomes "<FieldRef Name='Title' />", the form
                        // SPQuery.ViewFields takes. A bare list passes through unchanged.
                        XmlNode n = vf.SelectSingleNode("//ViewFields");
                        if (n != null)
                        {
                            viewfields = n.InnerXml;
                        }

                        camlQuery.ViewFields = viewfields;
                        c.AddViewFields(viewfields);
                    }
                }

                if (!string.IsNullOrEmpty(queryoptions))
                {
                    if (bPrintXML)
                    {
                        bool bValue = false;

                        // The options text must have a single root element whose children are the
                        // options, or LoadXml throws. Only direct children of the root are read.
                        XmlDataDocument queryOptionsXml = new XmlDataDocument();
                        queryOptionsXml.XmlResolver = null;
                        queryOptionsXml.LoadXml(queryoptions);
                        foreach (XmlNode QueryOption in queryOptionsXml.DocumentElement.ChildNodes)
                        {
                            // Names are matched case-sensitively. An element whose name is not
                            // listed matches no case and is skipped without any effect.
                            switch (QueryOption.Name)
                            {
                                case "RowLimit":
                                    int iValue = 0;
                                    // TryParse leaves 0 on text it cannot read, so RowLimit is
                                    // applied only for a positive number: "50" sets 50, while
                                    // "abc", "0" or "-5" leave the query and the snippet
                                    // untouched.
                                    int.TryParse(QueryOption.InnerText, out iValue);

                                    if (iValue > 0)
                                    {
                                        camlQuery.RowLimit = (uint)iValue;
                                        c.AddQueryOption("RowLimit", iValue.ToString(), bPrintXML);
                                    }
                                    break;
                                case "IncludeMandatoryColumns":
                                    bValue = false;
                                    // bool.TryParse reads only true or false, in any case, and
                                    // gives false for anything else. Unlike RowLimit, the
                                    // resulting value is always applied and added to the snippet.
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.IncludeMandatoryColumns = bValue;
                                    c.AddQueryOption("IncludeMandatoryColumns", bValue, bPrintXML);
                                    break;
                                // The element name DateInUtc is mapped onto the DatesInUtc
                                // property.
                                case "DateInUtc":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.DatesInUtc = bValue;
                                    c.AddQueryOption("DateInUtc", bValue, bPrintXML);
                                    break;
                                case "ExpandUserField":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.ExpandUserField = bValue;
                                    c.AddQueryOption("ExpandUserField", bValue, bPrintXML);
                                    break;
                                case "ExpandRecurrence":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.ExpandRecurrence = bValue;
                                    c.AddQueryOption("ExpandRecurrence", bValue, bPrintXML);
                                    break;
                                case "CalendarDate":
                                    // The snippet is given the date read back from camlQuery, so
                                    // it shows the same value the query will use.
                                    camlQuery.CalendarDate = CYROMEX.UtilityFunctions.CAML.CreateDateFromISO8601DateTime(QueryOption.InnerText).Value;
                                    c.AddQueryOption("CalendarDate", camlQuery.CalendarDate, bPrintXML);
                                    break;
                                // The string indexer looks for a direct child element named
                                // CalendarDate anywhere among the options. The fixed date is
                                // therefore used only when no such element exists at all, whether
                                // it would come before or after this one.
                                case "RecurrenceOrderBy":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    // set this flag to true ONLY if we are reading calendar recurring
                                    // events
                                    camlQuery.RecurrenceOrderBy = bValue;

                                    // CalendarDate must be valid for Recurrence to be true, so a
                                    // fixed date stands in when the options give none.
                                    if (queryOptionsXml.DocumentElement["CalendarDate"] == null)
                                        camlQuery.CalendarDate = new DateTime(2008, 6, 11);

                                    c.AddQueryOption("RecurrenceOrderBy", bValue, bPrintXML);
                                    break;
                                case "MeetingInstanceID":
                                    int iValue2 = 0;
                                    // This follows the same rule as RowLimit: only a positive
                                    // integer is applied.
                                    int.TryParse(QueryOption.InnerText, out iValue2);

                                    if (iValue2 > 0)
                                    {
                                        camlQuery.MeetingInstanceId = iValue2;
                                        c.AddQueryOption("MeetingInstanceID", iValue2.ToString(), bPrintXML);
                                    }
                                    break;
                                case "Folder":
                                    // Empty text is skipped, which also keeps the Substring calls
                                    // below from running on a zero-length string. One trailing
                                    // slash is trimmed, so "Docs/Sub/" becomes "Docs/Sub", and the
                                    // folder is then resolved through the list's parent web.
                                    if (!string.IsNullOrEmpty(QueryOption.InnerText))
                                    {
                                        string strFolder = QueryOption.InnerText;
                                        if ((strFolder.Substring(strFolder.Length - 1, 1)) == "/")
                                            strFolder = strFolder.Substring(0, strFolder.Length - 1);

                                        camlQuery.Folder = spList.ParentWeb.GetFolder(strFolder);
                                        c.AddQueryOption("Folder", strFolder, bPrintXML);
                                    }
                                    break;
                                case "ViewAttributes":
                                    // known attribute: Scope=
                                    // XML has to be <ViewAttributes Scope='Recursive' />
                                    // if you do not have Scope='FilesOnly'! Without a Scope
                                    // attribute the scope is Recursive.
                                    XmlAttribute scope = QueryOption.Attributes["Scope"];
                                    // For example, <ViewAttributes Scope='FilesOnly' /> gives the
                                    // string "Scope = 'FilesOnly'". The same string is passed to
                                    // the snippet.
                                    camlQuery.ViewAttributes = "Scope = '" + (scope != null ? scope.Value : "Recursive") + "'";
                                    c.AddQueryOption("ViewAttributes", camlQuery.ViewAttributes, bPrintXML);
                                    break;
                                case "IncludeAttachmentUrls":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.IncludeAttachmentUrls = bValue;
                                    c.AddQueryOption("IncludeAttachmentUrls", bValue, bPrintXML);
                                    break;
                                case "IncludeAttachmentVersion":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.IncludeAttachmentVersion = bValue;
                                    c.AddQueryOption("IncludeAttachmentVersion", bValue, bPrintXML);
                                    break;
                                case "IncludeAllUserPermissions":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.IncludeAllUserPermissions = bValue;
                                    c.AddQueryOption("IncludeAllUserPermissions", bValue, bPrintXML);
                                    break;
                                case "IncludePermissions":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.IncludePermissions = bValue;
                                    c.AddQueryOption("IncludePermissions", bValue, bPrintXML);
                                    break;
                                case "IndividualProperties":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.IndividualProperties = bValue;
                                    c.AddQueryOption("IndividualProperties", bValue, bPrintXML);
                                    break;
                                // The element name ItemIDQuery is mapped onto the ItemIdQuery
                                // property.
                                case "ItemIDQuery":
                                    bValue = false;
                                    bool.TryParse(QueryOption.InnerText, out bValue);

                                    camlQuery.ItemIdQuery = bValue;
                                    c.AddQueryOption("ItemIDQuery", bValue, bPrintXML);
                                    break;
                            }
                        }
                    }
                }

                // The snippet is read only after every view field and option has been added to it.
                CamlTextBox.Text = c.CodeSnippet;
            }
            else
            { // CAML Pure
                // build query
                string strWhereOrderBy = string.Empty;
                // Two strings are built side by side: strWhereOrderBy holds the raw text for
                // SPQuery, and pCAMLFormatted holds the pretty-printed pieces joined by newlines.
                // When only OrderBy is given, the display text begins with a newline.
                string pCAMLFormatted = string.Empty;

                if (!string.IsNullOrEmpty(where))
                {
                    strWhereOrderBy += where;
                    pCAMLFormatted = CamlHelper.FormatCAML(where, true);
                }

                if (!string.IsNullOrEmpty(orderby))
                {
                    strWhereOrderBy += orderby;
                    pCAMLFormatted += "\n";
                    pCAMLFormatted += CamlHelper.FormatCAML(orderby, true);
                }

                if (!string.IsNullOrEmpty(strWhereOrderBy))
                { camlQuery.Query = strWhereOrderBy; }

                if (!string.IsNullOrEmpty(viewfields))
                {
                    // check for <viewfields> also...
                    XmlDocument vf = new XmlDocument();
                    vf.XmlResolver = null;
                    // This unwraps the view fields in the same way as the snippet branch does.
                    vf.LoadXml("<Root>" + viewfields + "</Root>");
                    XmlNode n = vf.SelectSingleNode("//ViewFields");
                    if (n != null)
                    {
                        viewfields = n.InnerXml;
                    }

                    pCAMLFormatted += "\n";
                    // The bare FieldRefs are wrapped again only for display, while the unwrapped
                    // form goes to SPQuery.
                    pCAMLFormatted += CamlHelper.FormatCAML("<ViewFields>" + viewfields + "</ViewFields>", true);

                    camlQuery.ViewFields = viewfields;
                }

                // When nothing was given, the text box keeps its earlier content. Query options
                // are neither shown nor applied to camlQuery in this branch.
                if (!string.IsNullOrEmpty(pCAMLFormatted))
                {
                    CamlTextBox.Text = pCAMLFormatted;
                }
            }

            if (spList != null)
            {

                // The query runs with whatever parts were set above; when none were set, it runs
                // with a default SPQuery.
                SPListItemCollection listItems = spList.GetItems(camlQuery);

                camlGridView.DataSource = listItems.GetDataTable();
                camlGridView.DataBind();
            }
            else
                camlGridView.DataSource = null;
        }
    }
}
