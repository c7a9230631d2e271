// Stand-in for SharePoint (not the real product): a field that shows a field (ShowField) of the
// items of another list (List, that list's ID).
namespace Microsoft.SharePoint
{
    using System.Xml;

    public class SPFieldLookup : SPField
    {
        internal SPFieldLookup(XmlElement data)
        {
            this.LookupList = data.GetAttribute("List");
            this.LookupField = data.HasAttribute("ShowField") ? data.GetAttribute("ShowField") : "Title";
        }

        public string LookupList { get; private set; }

        public string LookupField { get; private set; }
    }
}
