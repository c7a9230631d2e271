/*
 * Runs the library against one SharePoint site from start to end. It prints the site's title,
 * sub-sites and lists, then picks the list named Tasks and prints its views and fields, and the
 * values of one lookup field. It loads a CAML Query that holds a [Status] placeholder and runs it
 * on Tasks twice: once without parameters and once with a CamlParameter. The site is disposed
 * before CAMLHelper runs the saved OpenTasks.caml, so the two parts share nothing but the console.
 */
namespace CYROMEX.SharePoint.CAML.Server.Example
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// The library's example: browses the site, reads a list's fields, runs queries and a saved
    /// .caml file.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, if given, is the site URL; with no arguments the local default
            // site is used.
            string siteUrl = args.Length > 0 ? args[0] : "http://localhost";
            using (ServerSite site = new ServerSite(new QueryInfo { SharePointUri = siteUrl }))
            {
                Console.WriteLine("Site: " + site.Title);
                foreach (QueryInfo subSite in site.GetSites())
                {
                    Console.WriteLine("  sub-site: " + subSite.Title + " (" + subSite.SharePointUri + ")");
                }

                // Stays null unless some list's Name equals "Tasks" exactly (ordinal and
                // case-sensitive), and GetFields below then receives null.
                string tasksId = null;
                foreach (ListInfo list in site.GetLists())
                {
                    Console.WriteLine("  list: " + list.Name + " " + list.Id + " " + list.ImageUrl);
                    if (list.Name == "Tasks")
                    {
                        tasksId = list.Id;
                    }
                }

                foreach (ViewObject view in site.GetViews("Tasks"))
                {
                    Console.WriteLine("Tasks view: " + view.Title + " " + view.Id);
                }

                // Ends up holding the last field whose TypeAsString is exactly Lookup; a field
                // typed LookupMulti doesn't match.
                FieldObject lookupField = null;
                foreach (FieldObject field in site.GetFields(tasksId))
                {
                    Console.WriteLine("Tasks field: " + field.Title + " (" + field.InternalName + ", " + field.TypeAsString + ")"
                        + (field.LookupList != null ? " lookup list " + field.LookupList + " show " + field.ShowField : string.Empty)
                        + (field.ChoiceList != null ? " default " + field.DefaultChoice + " " + field.ChoiceList : string.Empty));
                    if (field.TypeAsString == "Lookup")
                    {
                        lookupField = field;
                    }
                }

                Console.WriteLine("Lookup values of " + lookupField.Title + ": " + string.Join(", ", site.GetLookupValues(lookupField)));

                XmlDocument query = new XmlDocument();
                // The second call passes a CamlParameter whose ParameterName is Status, which
                // matches the [Status] text in the Value element.
                query.LoadXml("<Query><Where><Eq><FieldRef Name='Status' /><Value Type='Choice'>[Status]</Value></Eq></Where></Query>");
                Print("Query without parameters", site.GetListItems("Tasks", query));
                List<CamlParameter> parameters = new List<CamlParameter> { new CamlParameter { ParameterName = "Status", ParameterValue = "Completed" } };
                Print("Query with [Status] = Completed", site.GetListItems("Tasks", query, parameters));
                // Both calls got the same XmlDocument, so this prints it as it stands after them.
                Console.WriteLine("  query kept for the next run: " + query.OuterXml);
            }

            // The .caml file is looked for next to the executable, not in the working directory.
            using (CAMLHelper helper = new CAMLHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpenTasks.caml")))
            {
                Print("OpenTasks.caml", helper.ExecuteQuery());
                Console.WriteLine("OpenTasks.caml as XML: " + helper.ExecuteXmlQuery());
            }
        }

        /// <summary>
        /// Writes the row count, then each row's values joined by " | ". DBNull cells print as
        /// empty text because DBNull's ToString is empty.
        /// </summary>
        private static void Print(string title, DataTable table)
        {
            Console.WriteLine(title + ": " + table.Rows.Count + " item(s)");
            foreach (DataRow row in table.Rows)
            {
                Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
            }
        }
    }
}
