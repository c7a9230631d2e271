// Stand-in for SharePoint (not the real product): a field that takes one of its CHOICES.
namespace Microsoft.SharePoint
{
    using System.Xml;

    public class SPFieldChoice : SPFieldMultiChoice
    {
        internal SPFieldChoice(XmlElement data)
            : base(data)
        {
        }
    }
}
