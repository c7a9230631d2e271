// Stand-in for SharePoint (not the real product): a field whose values come from its CHOICES.
namespace Microsoft.SharePoint
{
    using System.Collections.Specialized;
    using System.Xml;

    public class SPFieldMultiChoice : SPField
    {
        internal SPFieldMultiChoice(XmlElement data)
        {
            this.Choices = new StringCollection();
            foreach (XmlNode choice in data.SelectNodes("*[local-name()='CHOICES']/*[local-name()='CHOICE']"))
            {
                this.Choices.Add(choice.InnerText);
            }
        }

        public StringCollection Choices { get; private set; }
    }
}
