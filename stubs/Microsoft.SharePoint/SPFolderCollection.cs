// Stand-in for SharePoint (not the real product): the sub-folders of a folder.
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections.Generic;

    public class SPFolderCollection
    {
        internal SPFolderCollection()
        {
            this.Items = new List<SPFolder>();
        }

        internal List<SPFolder> Items { get; private set; }

        /// <summary>
        /// Gets a sub-folder by its name or URL; throws when there is none.
        /// </summary>
        public SPFolder this[string name]
        {
            get
            {
                SPFolder folder = this.Items.Find(f => f.Name == name || f.Url == name.Trim('/'));
                if (folder == null)
                {
                    throw new ArgumentException("The folder '" + name + "' does not exist.");
                }

                return folder;
            }
        }

        internal void Add(SPFolder folder)
        {
            this.Items.Add(folder);
        }
    }
}
