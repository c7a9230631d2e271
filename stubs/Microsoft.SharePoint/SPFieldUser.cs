// Stand-in for SharePoint (not the real product): a field that holds users of the site.
namespace Microsoft.SharePoint
{
    using System.Xml;

    public class SPFieldUser : SPFieldLookup
    {
        internal SPFieldUser(XmlElement data)
            : base(data)
        {
        }
    }
}
