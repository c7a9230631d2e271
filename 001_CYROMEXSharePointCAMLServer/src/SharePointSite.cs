namespace CYROMEX.SharePoint.CAML.Server
{
    using Microsoft.SharePoint;

    public class SharePointSite : CYROMEX.SharePoint.CAML.SharePointSite
    {
        private SPWeb  _web;

        #region Constructor

        public SharePointSite(string uriSharePointSite) :
            base(uriSharePointSite)
        {
        }

        /// <summary>
        /// Credentials go only to the base class.
        /// </summary>
        public SharePointSite(string uriSharePointSite, string username,
            string password, string domain) :
            base(uriSharePointSite, username, password, domain)
        {
        }

        #endregion

        #region Public Properties

        public SPWeb Web
        {
            get
            {
                // Opened lazily on first access and reused afterwards, so Title and later calls
                // share one SPWeb.
                if (_web == null)
                {
                    SPSite site = new SPSite(this.SiteUrl);
                    // The SPSite is never kept or disposed; only the web it opens is cached.
                    _web = site.OpenWeb();
                }

                return _web;
            }
        }

        public string Title
        {
            get { return Web.Title; }
        }

        #endregion
    }
}
