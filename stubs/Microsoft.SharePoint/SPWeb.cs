// Stand-in for SharePoint (not the real product): a web of the stand-in's data file, with its
// users, sub-webs and lists.
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class SPWeb : IDisposable
    {
        internal SPWeb(XmlElement data, SPWeb parent)
        {
            this.Title = data.GetAttribute("Title");
            this.Url = data.GetAttribute("Url");
            this.Webs = new List<SPWeb>();
            this.Lists = new SPListCollection(this);
            this.Users = new Dictionary<string, string>();
            foreach (XmlElement user in data.SelectNodes("User"))
            {
                this.Users[user.GetAttribute("Login")] = user.GetAttribute("Name");
            }

            foreach (XmlElement web in data.SelectNodes("Web"))
            {
                this.Webs.Add(new SPWeb(web, this));
            }

            foreach (XmlElement list in data.SelectNodes("List"))
            {
                this.Lists.Items.Add(new SPList(list, this));
            }
        }

        public string Title { get; private set; }

        public string Url { get; private set; }

        public List<SPWeb> Webs { get; private set; }

        public SPListCollection Lists { get; private set; }

        /// <summary>
        /// The site's users, login name to display name.
        /// </summary>
        internal Dictionary<string, string> Users { get; private set; }

        /// <summary>
        /// Gets the list whose root folder has the given URL; throws as SharePoint does when none has.
        /// </summary>
        public SPList GetList(string listUrl)
        {
            foreach (SPList list in this.Lists)
            {
                if (list.RootFolder.Url.Equals(listUrl.Trim('/'), StringComparison.OrdinalIgnoreCase))
                {
                    return list;
                }
            }

            throw new FileNotFoundException("No list has the URL " + listUrl + ".");
        }

        /// <summary>
        /// Gets a list's folder by its URL; a URL that names no folder gives a folder that holds nothing.
        /// </summary>
        public SPFolder GetFolder(string folderUrl)
        {
            foreach (SPList list in this.Lists)
            {
                SPFolder folder = list.RootFolder.Find(folderUrl.Trim('/'));
                if (folder != null)
                {
                    return folder;
                }
            }

            return new SPFolder(folderUrl.Trim('/'));
        }

        public void Dispose()
        {
        }
    }
}
