/*
 * Provides the filter part of the CAML query builder. Two radio buttons choose between no filter
 * and a filter built by the nested container control, and WhereFields returns the resulting Where
 * XML or an empty string. On each load it resolves the list named by the List query-string value
 * from the current SharePoint context. The hosting page reads WhereFields when previewing or
 * saving.
 */
namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;

    /// <summary>
    ///		Summary description for CYROMEXCamlWhereControl.
    /// </summary>
    public class CYROMEXCamlWhereControl : System.Web.UI.UserControl
    {

        #region Controls

        protected System.Web.UI.WebControls.RadioButton NoFilterRadioButton;
        protected System.Web.UI.HtmlControls.HtmlImage imgNoFilter;
        protected System.Web.UI.WebControls.RadioButton FilterRadioButton;
        protected System.Web.UI.HtmlControls.HtmlImage img2;
        protected CYROMEXCamlWhereContainerControl WhereWhenContainerControl;

        #endregion Controls

        #region Fields (4)

        private SPSite spServer;
        private SPWeb spWeb;
        private SPList spList;
        private SPFieldCollection spFields;

        #endregion Fields

        #region Properties (3)

        /// <summary>
        /// Passes straight through to the container, so the container alone decides whether field
        /// references use names or IDs.
        /// </summary>
        public bool IsQueryByFieldName
        {
            get
            {
                return this.WhereWhenContainerControl.IsQueryByFieldName;
            }
            set
            {
                this.WhereWhenContainerControl.IsQueryByFieldName = value;
            }
        }

        public string NoFilterId
        {
            get
            {
                return NoFilterRadioButton.ClientID;
            }
        }

        /// <summary>
        /// When no filter is selected this returns an empty string, even if the container still
        /// holds conditions, so callers build a query without a Where clause.
        /// </summary>
        public string WhereFields
        {
            get
            {
                if (NoFilterRadioButton.Checked)
                {
                    return string.Empty;
                }
                else
                {
                    return WhereWhenContainerControl.WhereFields;
                }
            }
        }

        #endregion Properties

        #region Methods (4)

        // Protected Methods (1) 

        protected override void OnLoad(EventArgs e)
        {
            //Query string bevat de parameters in url. Haalt onder meer de list id uit.
            string[] idqs = Request.QueryString.GetValues("List");
            spServer = SPControl.GetContextSite(Context);
            spWeb = SPControl.GetContextWeb(Context);
            // Expects the List parameter to be present and to hold a GUID; a missing parameter or
            // a malformed value throws here.
            spList = spWeb.Lists.GetList(new Guid(idqs[0]), true);
            spFields = spList.Fields;

            if (!this.Page.IsPostBack)
            {
                this.FillControls();
            }
            base.OnLoad(e);
        }

        private void FillControls()
        {
            // Wires the radio buttons to client-side functions named DisableFilterControls and
            // EnableFilterControls, which the rendered page must supply.
            NoFilterRadioButton.Attributes.Add("onClick", "javascript:DisableFilterControls()");
            this.FilterRadioButton.Attributes.Add("onClick", "javascript:EnableFilterControls()");
        }

        #endregion Methods
    }
}
