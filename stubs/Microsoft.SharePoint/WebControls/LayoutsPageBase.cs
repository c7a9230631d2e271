// Stand-in for SharePoint (not the real product): the base of application pages, a plain ASP.NET page.
namespace Microsoft.SharePoint.WebControls
{
    using System.Web.UI;

    public class LayoutsPageBase : Page
    {
    }
}
