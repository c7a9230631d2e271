// Stand-in for SharePoint (not the real product): loads the stand-in's site from the XML data file
// that the appSettings key "SharePointStandInData" names, once per application domain. Writes (new
// items, new lists) stay in memory.
namespace Microsoft.SharePoint
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Xml;

    internal static class StandInData
    {
        private static SPWeb rootWeb;

        /// <summary>
        /// The top web of the stand-in's site, read from the data file on first use.
        /// </summary>
        internal static SPWeb RootWeb
        {
            get
            {
                lock (typeof(StandInData))
                {
                    if (rootWeb == null)
                    {
                        XmlDocument data = new XmlDocument();
                        data.Load(GetSettingPath("SharePointStandInData"));
                        rootWeb = new SPWeb((XmlElement)data.SelectSingleNode("/Web"), null);
                    }

                    return rootWeb;
                }
            }
        }

        /// <summary>
        /// Resolves a setting that names a file or folder, relative to the application's base folder.
        /// </summary>
        internal static string GetSettingPath(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(value))
            {
                throw new SPException("The setting '" + key + "' of the SharePoint stand-in is missing.");
            }

            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, value);
        }

        /// <summary>
        /// Finds the web with the given URL in the tree below the root web.
        /// </summary>
        internal static SPWeb FindWeb(SPWeb web, string url)
        {
            if (string.Equals(web.Url.TrimEnd('/'), url.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
            {
                return web;
            }

            foreach (SPWeb subWeb in web.Webs)
            {
                SPWeb found = FindWeb(subWeb, url);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        internal static bool IsTrue(XmlElement element, string attribute, bool defaultValue)
        {
            string value = element.GetAttribute(attribute);
            return value.Length == 0 ? defaultValue : value.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
        }

        internal static Guid GetId(XmlElement element)
        {
            string value = element.GetAttribute("ID");
            return value.Length == 0 ? Guid.NewGuid() : new Guid(value);
        }
    }
}
