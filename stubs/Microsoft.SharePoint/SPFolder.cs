// Stand-in for SharePoint (not the real product): a folder of a list.
namespace Microsoft.SharePoint
{
    using System;

    /// <summary>
    /// Holds only a URL, its last segment as Name, and sub-folders; SharePoint's SPFolder also has
    /// Files.
    /// </summary>
    public class SPFolder
    {
        internal SPFolder(string url)
        {
            this.Url = url;
            this.SubFolders = new SPFolderCollection();
        }

        public string Url { get; private set; }

        public string Name
        {
            get { return this.Url.Substring(this.Url.LastIndexOf('/') + 1); }
        }

        public SPFolderCollection SubFolders { get; private set; }

        internal SPFolder Find(string url)
        {
            if (this.Url.Equals(url, StringComparison.OrdinalIgnoreCase))
            {
                return this;
            }

            foreach (SPFolder folder in this.SubFolders.Items)
            {
                SPFolder found = folder.Find(url);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
