/*
 * Backs a preview page in the SharePoint layouts folder that hosts a result control, a close
 * button and a form digest. Its Page_Load does no work, so the page's output comes from its markup
 * and controls.
 */
namespace CYROMEX.SharePoint.CQB2010.Layouts
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class CYROMEXPreviewCamlQuery : LayoutsPageBase
    {
        #region Controls

        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral1;
        protected System.Web.UI.UserControl ResultControl1;
        protected System.Web.UI.HtmlControls.HtmlInputButton CloseBottomButton;
        protected Microsoft.SharePoint.WebControls.FormDigest FormDigest1;

        #endregion Controls

        #region Methods (3)

        // Protected Methods (1) 

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion Methods
    }
}
