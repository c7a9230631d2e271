// Stand-in for SharePoint (not the real product): a view of a list.
namespace Microsoft.SharePoint
{
    using System;

    public class SPView
    {
        internal SPView(Guid id, string title)
        {
            this.ID = id;
            this.Title = title;
        }

        public Guid ID { get; private set; }

        public string Title { get; private set; }
    }
}
