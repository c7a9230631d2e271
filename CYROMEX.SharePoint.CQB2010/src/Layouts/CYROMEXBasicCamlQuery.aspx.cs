/*
 * Drives the basic CAML query page for one list, named by the List query-string value. It gathers
 * view fields, sort, filter and query options from its user controls. It shows a preview through
 * the result control, and it saves the query as an item in a query list in the current web,
 * creating that list when it cannot be opened. OnInit resolves the list and web and hooks the
 * site-map provider so the navigation shows this page, and OnUnload removes that hook. The
 * field-reference radio buttons push the name-or-ID choice into the sort and filter controls
 * before their XML is read.
 */
namespace CYROMEX.SharePoint.CQB2010.Layouts
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using System;
    using System.Web;
    using System.Web.UI;
    using CYROMEX.SharePoint.CAML;
    using CYROMEX.SharePoint.CAML.Enumerations;
    using CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES;

    /// <summary>
    /// Page that handles Caml Query creation.
    /// </summary>
    public class CYROMEXBasicCamlQuery : LayoutsPageBase
    {
        #region Controls

        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral1;
        protected System.Web.UI.WebControls.Button TopPreviewButton;
        protected System.Web.UI.WebControls.Button TopSaveButton;
        protected System.Web.UI.WebControls.Button TopCancelButton;
        protected System.Web.UI.WebControls.TextBox NameTextBox;
        protected System.Web.UI.WebControls.RequiredFieldValidator NameRfv;
        protected System.Web.UI.WebControls.RadioButton ByNameRadioButton;
        protected System.Web.UI.WebControls.RadioButton ByIDRadioButton;
        protected CYROMEXCamlViewFieldsControl ViewFieldsControl1;
        protected CYROMEXCamlSortControl OrderByControl1;
        protected CYROMEXCamlWhereControl WhereControl1;
        protected CYROMEXCamlQueryOptionsControl QueryOptionsControl1;
        protected CYROMEXCamlResultControl ResultControl1;
        protected System.Web.UI.WebControls.Button PreviewButton;
        protected System.Web.UI.WebControls.Button SaveButton;
        protected System.Web.UI.WebControls.Button CancelButton;
        protected System.Web.UI.HtmlControls.HtmlInputHidden QueryField;

        #endregion Controls

        private CYROMEX.Registration.AssemblyInformation.AssemblyInfo assemblyInfo;
        private string httpPath;
        private string httpCancelPath;
        private string spListId;
        private string camlQueryName;
        private SPList spList;
        private SPWeb spWeb;
        private string camlQueryString = string.Empty;
        private string camlResultString = string.Empty;

        #region Methods (13) 

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // SiteMap.Providers is application-wide, so the handler added here is removed in
            // OnUnload; otherwise every request would leave another handler attached to the
            // provider.
            SiteMap.Providers["SPXmlContentMapProvider"].SiteMapResolve += new SiteMapResolveEventHandler(this.provider_SiteMapResolve);
            string[] qs = Request.QueryString.GetValues("List");
            if (qs == null || qs.Length < 1)
            {
                // A missing List parameter stops the page with SharePoint's standard
                // missing-query-string message. An empty value is rejected just below, and a value
                // that is not a GUID makes the Guid constructor throw.
                throw new SPException(SPResource.GetString("MissingRequiredQueryString", new object[1] { "List" }));
            }

            spListId = qs[0];
            if (string.IsNullOrEmpty(spListId))
            {
                throw new Exception("Invalid list ID.");
            }

            spList = SPControl.GetContextWeb(Context).Lists.GetList(new Guid(qs[0]), true);
            spWeb = SPControl.GetContextWeb(Context);
            httpPath = Page.Request.Url.AbsoluteUri;
            httpCancelPath = spList.DefaultViewUrl;
            Page.MaintainScrollPositionOnPostBack = true;
        }

        /// <summary>
        /// Tries to fix the highlight in the Quick Launch
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);

            // Restores the localization that provider_SiteMapResolve turns off while resolving
            // this page.
            SiteMap.Providers["SPXmlContentMapProvider"].EnableLocalization = true;
            SiteMap.Providers["SPXmlContentMapProvider"].SiteMapResolve -= new SiteMapResolveEventHandler(this.provider_SiteMapResolve);
        }

        /// <summary>
        /// Tries to fix the highlight in the Quick Launch
        /// </summary>
        protected virtual bool IsSamePage(HttpContext context1, HttpContext context2)
        {
            return Server.MapPath(context1.Request.AppRelativeCurrentExecutionFilePath) == Server.MapPath(context2.Request.AppRelativeCurrentExecutionFilePath) && context1.Request.QueryString == context2.Request.QueryString;
        }

        /// <summary>
        /// Tries to fix the highlight in the Quick Launch
        /// </summary>
        protected SiteMapNode provider_SiteMapResolve(object sender, SiteMapResolveEventArgs e)
        {
            SiteMapNode currentNode = null;
            // Requests for any other page get the provider's own current node, with localization
            // switched back on.
            if (!IsSamePage(Context, e.Context))
            {
                e.Provider.EnableLocalization = true;
                return e.Provider.CurrentNode;
            }

            try
            {
                e.Provider.EnableLocalization = false;
                // Builds a stand-alone node from a copy of the root's first child, retitled and
                // given no children, so the navigation shows this page under that title. Any
                // failure, such as a root without children, falls back to the provider's current
                // node.
                currentNode = e.Provider.RootNode.ChildNodes[0].Clone();
                currentNode.Title = "Basic CAML Query";
                currentNode.ChildNodes = new SiteMapNodeCollection();
            }
            catch
            {
                return e.Provider.CurrentNode;
            }

            return currentNode;
        }

        /// <summary>
        /// Switches the sort and filter controls between querying by field name and by field ID.
        /// </summary>
        protected void FieldRefRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both controls get the same setting so that the Where and OrderBy clauses refer to
            // fields the same way.
            OrderByControl1.IsQueryByFieldName = ByNameRadioButton.Checked;
            WhereControl1.IsQueryByFieldName = ByNameRadioButton.Checked;
        }

        /// <summary>
        /// Sub to handle the CancelButton
        /// </summary>
        protected void CancelButton_Click(object sender, EventArgs e)
        {
            Response.Redirect(spList.DefaultViewUrl);
        }

        protected void SaveButton_Click(object sender, EventArgs e)
        {
            // An empty name saves nothing and leaves the user on the page.
            if (this.NameTextBox.Text.Length > 0)
            {
                this.camlQueryName = this.NameTextBox.Text;
                CYROMEX.SharePoint.CAML.Builder camlBuilder = new CYROMEX.SharePoint.CAML.Builder(CamlTypes.Query);
                if (this.ByIDRadioButton.Checked)
                {
                    camlBuilder.IsQueryByFieldName = false;
                }

                // View fields are left out of the stored Query and saved in their own ViewFields
                // column instead. The string is empty when neither a filter nor a sort is set.
                string camlQueryString = this.GetCamlQueryString(false, false);
                string viewFields = this.ViewFieldsControl1.ViewFields;
                string queryOptions = this.QueryOptionsControl1.QueryOptions;
                if (camlQueryString != null)
                {
                    // Each save adds a new item, so saving under the same name twice gives two
                    // items.
                    SPList camlqueries = this.GetQueriesList();
                    SPListItem item = camlqueries.Items.Add();
                    item["Title"] = this.camlQueryName;
                    item["List"] = this.spList.Title;
                    item["ListId"] = this.spList.ID.ToString();
                    // Empty parts are not written, which leaves those columns unset on the new
                    // item.
                    if (!string.IsNullOrEmpty(camlQueryString))
                    {
                        item["Query"] = camlQueryString;
                    }

                    if (!string.IsNullOrEmpty(viewFields))
                    {
                        item["ViewFields"] = viewFields;
                    }

                    if (!string.IsNullOrEmpty(queryOptions))
                    {
                        item["QueryOptions"] = queryOptions;
                    }

                    item.Update();
                    Response.Redirect(camlqueries.DefaultViewUrl);
                }
            }
        }

        /// <summary>
        /// Opens the query list by its web-relative URL. If GetList throws for any reason, the list
        /// is created at that URL and then fetched by the ID that Add returns.
        /// </summary>
        private SPList GetQueriesList()
        {
            SPList camlqueries = null;
            try
            {
                camlqueries = this.spWeb.GetList("Lists/CAMLQueryList");
            }
            catch
            {
                // Create the list
                Guid camlquerylistId = this.spWeb.Lists.Add("Caml Query List",
                                      "This list is used to store and manage CAML Queries.",
                                      "Lists/CAMLQueryList",
                                      "34ff858a-9c87-44d3-9e85-3a1910727dc9",
                                      12593,
                                      null);

                camlqueries = this.spWeb.Lists[camlquerylistId];
            }

            return camlqueries;
        }

        /// <summary>
        /// Builds the preview from the current control values and hands the parts separately to the
        /// result control; nothing is stored.
        /// </summary>
        protected void PreviewButton_Click(object sender, EventArgs e)
        {
            string camlQueryViewFields = null;

            if (ViewFieldsControl1 != null)
            {
                camlQueryViewFields = ViewFieldsControl1.ViewFields;
            }

            string camlQueryOptions = string.Empty;
            if (this.QueryOptionsControl1 != null)
            {
                camlQueryOptions = this.QueryOptionsControl1.QueryOptions;
            }

            string camlQueryWhereFields = string.Empty;
            if (this.WhereControl1 != null)
            {
                camlQueryWhereFields = this.WhereControl1.WhereFields;
            }

            string daterangesoverlaps;
            if (this.QueryOptionsControl1 != null)
            {
                daterangesoverlaps = this.QueryOptionsControl1.DateRangesOverlap;
                // A DateRangesOverlap condition from the query options is merged into the filter.
                // For example, a filter of <Where><Eq>A</Eq></Where> with an overlap of
                // <DateRangesOverlap>B</DateRangesOverlap> becomes
                // <Where><And><Eq>A</Eq><DateRangesOverlap>B</DateRangesOverlap></And></Where>.
                // With no filter, the overlap alone is wrapped in Where.
                if (!string.IsNullOrEmpty(daterangesoverlaps))
                {
                    if (string.IsNullOrEmpty(camlQueryWhereFields))
                    {
                        camlQueryWhereFields = "<Where>" + daterangesoverlaps + "</Where>";
                    }
                    else
                    {
                        camlQueryWhereFields = camlQueryWhereFields.Replace("<Where>", "");
                        camlQueryWhereFields = camlQueryWhereFields.Replace("</Where>", "");
                        camlQueryWhereFields = "<Where><And>" + camlQueryWhereFields +
                                daterangesoverlaps + "</And></Where>";
                    }

                    // When explicit view fields exist, fRecurrence is added, and the field list
                    // that AddField returns replaces the earlier value.
                    if (!string.IsNullOrEmpty(camlQueryViewFields))
                    {
                        camlQueryViewFields = this.ViewFieldsControl1.AddField("fRecurrence");
                    }
                }
            }

            string camlQueryOrderBy = string.Empty;
            if (this.OrderByControl1 != null)
            {
                camlQueryOrderBy = OrderByControl1.OrderByFields;
            }

            this.ResultControl1.GetResult(camlQueryViewFields, camlQueryOrderBy, camlQueryWhereFields, camlQueryOptions);
        }

        /// <summary>
        /// Concatenates the Where and OrderBy XML, plus the view fields when includeViewFields is
        /// true. It wraps them in a Query element and passes the result with mustIndent to
        /// CamlHelper.FormatCAML. With no parts it returns an empty string. It does not merge the
        /// DateRangesOverlap condition that the preview adds.
        /// </summary>
        private string GetCamlQueryString(bool includeViewFields, bool mustIndent)
        {
            string camlQueryFields = string.Empty;

            if (includeViewFields)
            {
                if (this.ViewFieldsControl1 != null)
                {
                    camlQueryFields += ViewFieldsControl1.ViewFields;
                }
            }

            if (this.WhereControl1 != null)
            {
                camlQueryFields += WhereControl1.WhereFields;
            }

            if (this.OrderByControl1 != null)
            {
                camlQueryFields += this.OrderByControl1.OrderByFields;
            }

            if (camlQueryFields.Length > 0)
            {
                camlQueryFields = CamlHelper.FormatCAML("<Query>" + camlQueryFields + "</Query>", mustIndent);
            }

            return camlQueryFields;
        }

        #endregion Methods
    }
}
