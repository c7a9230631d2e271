/*
 * Lazily opens an SPSite for SiteUrl and its SPWeb on the first read of Web, reusing both for
 * later reads such as Title until Dispose releases them.
 */
namespace CYROMEX.SharePoint.CAML.Server
{
    using System;
    using Microsoft.SharePoint;

    public class SharePointSite : CYROMEX.SharePoint.CAML.SharePointSite, IDisposable
    {
        /// <summary>
        /// Only assigned together with _web, so a non-null _web tells Dispose that _site is open
        /// too.
        /// </summary>
        private SPSite _site;
        private SPWeb  _web;

        #region Constructor

        public SharePointSite(string uriSharePointSite) :
            base(uriSharePointSite)
        {
        }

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
                if (_web == null)
                {
                    // The SPSite is kept with the web it opens until Dispose is called.
                    _site = new SPSite(this.SiteUrl);
                    _web = _site.OpenWeb();
                }

                return _web;
            }
        }

        public string Title
        {
            // Reading Title opens the site and web if Web has not been read yet.
            get { return Web.Title; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes the SPWeb and SPSite that Web opened.
        /// </summary>
        public void Dispose()
        {
            if (_web != null)
            {
                _web.Dispose();
                _site.Dispose();
                // Clearing _web makes a later Web read open a new site and web.
                _web = null;
            }
        }

        #endregion
    }
}
