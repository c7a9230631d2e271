// Stand-in for SharePoint (not the real product): the site and web of the current request, which
// are always the stand-in's site and its top web.
namespace Microsoft.SharePoint.WebControls
{
    using System.Web;

    public static class SPControl
    {
        public static SPSite GetContextSite(HttpContext context)
        {
            return new SPSite(StandInData.RootWeb.Url);
        }

        public static SPWeb GetContextWeb(HttpContext context)
        {
            return StandInData.RootWeb;
        }
    }
}
