// Stand-in for SharePoint (not the real product): the web application of a site. The stand-in has
// no document converters.
namespace Microsoft.SharePoint.Administration
{
    using System.Collections.Generic;

    public class SPWebApplication
    {
        public SPWebApplication()
        {
            this.DocumentConverters = new List<string>();
        }

        public bool DocumentConversionsEnabled { get; private set; }

        public List<string> DocumentConverters { get; private set; }
    }
}
