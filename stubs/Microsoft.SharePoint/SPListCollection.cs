// Stand-in for SharePoint (not the real product): the lists of a web. Add creates a list from a
// list template of a feature deployed in the folder that the appSettings key
// "SharePointStandInFeatures" names.
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class SPListCollection : IEnumerable
    {
        private SPWeb web;

        internal SPListCollection(SPWeb web)
        {
            this.web = web;
            this.Items = new List<SPList>();
        }

        internal List<SPList> Items { get; private set; }

        public SPList this[Guid id]
        {
            get { return this.GetList(id, true); }
        }

        public SPList this[string title]
        {
            get
            {
                SPList list = this.Items.Find(l => l.Title == title);
                if (list == null)
                {
                    throw new ArgumentException("List '" + title + "' does not exist at site with URL '" + this.web.Url + "'.");
                }

                return list;
            }
        }

        public SPList GetList(Guid id, bool fetchMetadata)
        {
            SPList list = this.Items.Find(l => l.ID == id);
            if (list == null)
            {
                throw new SPException("List does not exist. The page you selected contains a list that does not exist.");
            }

            return list;
        }

        /// <summary>
        /// Creates a list from the template with the given type of the deployed feature with the given ID.
        /// </summary>
        public Guid Add(string title, string description, string url, string featureId, int templateType, string docTemplateType)
        {
            // description and docTemplateType are never used, and a title already in use is added
            // again. SharePoint, by contrast, stores the description and refuses a duplicate title
            // with an SPException.
            foreach (string featureFile in Directory.GetFiles(StandInData.GetSettingPath("SharePointStandInFeatures"), "feature.xml", SearchOption.AllDirectories))
            {
                XmlDocument feature = new XmlDocument();
                feature.Load(featureFile);
                if (new Guid(feature.DocumentElement.GetAttribute("Id")) != new Guid(featureId))
                {
                    continue;
                }

                string featureFolder = Path.GetDirectoryName(featureFile);
                XmlNamespaceManager ns = new XmlNamespaceManager(feature.NameTable);
                ns.AddNamespace("sp", "http://schemas.microsoft.com/sharepoint/");
                foreach (XmlElement manifest in feature.SelectNodes("//sp:ElementManifest", ns))
                {
                    XmlDocument elements = new XmlDocument();
                    elements.Load(Path.Combine(featureFolder, manifest.GetAttribute("Location")));
                    XmlElement template = (XmlElement)elements.SelectSingleNode("//sp:ListTemplate[@Type='" + templateType + "']", ns);
                    if (template != null)
                    {
                        XmlDocument schema = new XmlDocument();
                        schema.Load(Path.Combine(featureFolder, template.GetAttribute("Name"), "schema.xml"));
                        XmlElement data = schema.CreateElement("List");
                        data.SetAttribute("Title", title);
                        data.SetAttribute("Url", url);
                        data.SetAttribute("Template", templateType.ToString());
                        // Only the schema's Field elements are copied, so the new list has no
                        // views, where SharePoint also creates the views that its schema.xml
                        // defines.
                        foreach (XmlNode field in schema.SelectNodes("//sp:Fields/sp:Field", ns))
                        {
                            data.AppendChild(field.Clone());
                        }

                        SPList list = new SPList(data, this.web);
                        this.Items.Add(list);
                        return list.ID;
                    }
                }
            }

            throw new SPException("Cannot complete this action. The list template " + templateType + " of feature " + featureId + " is not installed.");
        }

        public IEnumerator GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }
    }
}
