// Stand-in for SharePoint (not the real product): a list of the stand-in's data file. GetItems
// keeps to the query's RowLimit and ViewFields; it does not evaluate the query's Where or OrderBy.
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    public class SPList
    {
        internal SPList(XmlElement data, SPWeb web)
        {
            this.ID = StandInData.GetId(data);
            this.Title = data.GetAttribute("Title");
            this.ImageUrl = data.HasAttribute("ImageUrl") ? data.GetAttribute("ImageUrl") : "/_layouts/images/itgen.gif";
            this.BaseTemplate = (SPListTemplateType)int.Parse(data.GetAttribute("Template"));
            this.EnableAttachments = StandInData.IsTrue(data, "EnableAttachments", false);
            this.ParentWeb = web;
            this.RootFolder = new SPFolder(data.GetAttribute("Url"));
            this.Fields = new SPFieldCollection();
            this.Views = new List<SPView>();
            // Items is built once here and every read returns that same collection, whereas
            // SharePoint's SPList.Items builds a new collection on each read.
            this.Items = new SPListItemCollection(this, null);
            foreach (XmlElement field in data.SelectNodes("*[local-name()='Field']"))
            {
                this.Fields.Add(SPField.Create(field));
            }

            foreach (XmlElement view in data.SelectNodes("View"))
            {
                this.Views.Add(new SPView(StandInData.GetId(view), view.GetAttribute("Title")));
            }

            foreach (XmlElement folder in data.SelectNodes("Folder"))
            {
                this.RootFolder.SubFolders.Add(new SPFolder(this.RootFolder.Url + "/" + folder.GetAttribute("Name")));
            }

            foreach (XmlElement itemData in data.SelectNodes("Item"))
            {
                SPListItem item = this.Items.Add();
                foreach (XmlAttribute value in itemData.Attributes)
                {
                    item[value.Name] = value.Value;
                }

                item.Update();
            }
        }

        public Guid ID { get; private set; }

        public string Title { get; private set; }

        public string ImageUrl { get; private set; }

        public SPListTemplateType BaseTemplate { get; private set; }

        public bool EnableAttachments { get; private set; }

        public SPWeb ParentWeb { get; private set; }

        public SPFolder RootFolder { get; private set; }

        public SPFieldCollection Fields { get; private set; }

        public List<SPView> Views { get; private set; }

        public SPListItemCollection Items { get; private set; }

        /// <summary>
        /// The stand-in host's list view page, showing the list's items.
        /// </summary>
        public string DefaultViewUrl
        {
            get { return "/ListView.aspx?List=" + this.ID.ToString("B"); }
        }

        /// <summary>
        /// Gets the list's items, at most RowLimit of them when the query sets one.
        /// </summary>
        public SPListItemCollection GetItems(SPQuery query)
        {
            // query.Folder and ViewAttributes are never read, so items of every folder come back,
            // where SharePoint limits them to the query's Folder.
            SPListItemCollection result = new SPListItemCollection(this, query.ViewFields);
            foreach (SPListItem item in this.Items)
            {
                if (query.RowLimit > 0 && result.Count == query.RowLimit)
                {
                    break;
                }

                result.Items.Add(item);
            }

            return result;
        }
    }
}
