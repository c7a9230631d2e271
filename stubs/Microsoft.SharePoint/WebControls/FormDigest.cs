// Stand-in for SharePoint (not the real product): the form digest of a page; the stand-in checks
// no digest, so it renders nothing.
namespace Microsoft.SharePoint.WebControls
{
    using System.Web.UI;

    public class FormDigest : Control
    {
    }
}
