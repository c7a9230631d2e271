// Stand-in for SharePoint (not the real product): a site collection of the stand-in's data file.
namespace Microsoft.SharePoint
{
    using System;
    using Microsoft.SharePoint.Administration;

    public class SPSite : IDisposable
    {
        private string url;

        public SPSite(string requestUrl)
        {
            this.url = requestUrl;
        }

        public SPWebApplication WebApplication
        {
            get { return new SPWebApplication(); }
        }

        /// <summary>
        /// Opens the web with the site's URL, or the top web when no web has that URL.
        /// </summary>
        public SPWeb OpenWeb()
        {
            return StandInData.FindWeb(StandInData.RootWeb, this.url) ?? StandInData.RootWeb;
        }

        public void Dispose()
        {
        }
    }
}
