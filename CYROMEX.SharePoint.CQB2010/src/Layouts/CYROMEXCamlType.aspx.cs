/*
 * Layouts page that loads the list named by the List query-string value. While the current request
 * is for this page, it replaces the breadcrumb node with one titled "CAML Query Type". The resolve
 * handler is attached to the shared site-map provider in OnInit and detached in OnUnload, where
 * localization is also switched back on, so the two must stay paired.
 */
namespace CYROMEX.SharePoint.CQB2010.Layouts
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using System;
    using System.Web;

    public class CYROMEXCamlType : LayoutsPageBase
    {
        #region Fields 

        private string httpPath;
        private string spListId;
        private SPWeb spWeb;
        private SPList spList;
        private CYROMEX.Registration.AssemblyInformation.AssemblyInfo assemblyInfo;

        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral1;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral2;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral3;

        #endregion Fields

        #region Methods (8) 

        // Protected Methods (7) 

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            httpPath = Page.Request.Url.AbsoluteUri;
            SiteMap.Providers["SPXmlContentMapProvider"].SiteMapResolve += new SiteMapResolveEventHandler(this.provider_SiteMapResolve);
            spWeb = SPControl.GetContextWeb(Context);
            spListId = Request.QueryString["List"];
            // A missing value throws here. Several List values would be joined by the indexer into
            // one comma-separated string, which the Guid constructor below then rejects.
            if (string.IsNullOrEmpty(spListId))
            {
                throw new Exception("Invalid list ID.");
            }

            spList = spWeb.Lists.GetList(new Guid(spListId),true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);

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
            if (!IsSamePage(Context, e.Context))
            {
                e.Provider.EnableLocalization = true;
                return e.Provider.CurrentNode;
            }

            try
            {
                // Localization is switched off so that the title set below is shown as written;
                // OnUnload switches it back on.
                e.Provider.EnableLocalization = false;
                // The root's first child is cloned so the provider's own node is not altered; a
                // root with no children throws and falls back to the current node.
                currentNode = e.Provider.RootNode.ChildNodes[0].Clone();
                currentNode.Title = "CAML Query Type";
                currentNode.ChildNodes = new SiteMapNodeCollection();
            }
            catch (Exception)
            {
                return e.Provider.CurrentNode;
            }

            return currentNode;
        }
        #endregion Methods
    }
}
