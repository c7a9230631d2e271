// Stand-in for SharePoint (not the real product): a literal whose text is HTML-encoded.
namespace Microsoft.SharePoint.WebControls
{
    using System.Web.UI.WebControls;

    public class EncodedLiteral : Literal
    {
        public EncodedLiteral()
        {
            this.Mode = LiteralMode.Encode;
        }
    }
}
