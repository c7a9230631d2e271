/*
 * Runs ServerSite against the host at localhost: browsing the site's subsites, lists and views,
 * reading field metadata and lookup values, and running list queries with and without bracketed
 * parameters. Each test opens its own ServerSite and disposes it. The query tests also check what
 * a run changes: the caller's parameter names may gain brackets, but the query document keeps its
 * placeholders.
 */
namespace CYROMEX.Tests.Server
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Xml;
    using CYROMEX.SharePoint.CAML;
    using CYROMEX.SharePoint.CAML.Server;
    using Xunit;

    public class ServerSiteTests
    {
        /// <summary>
        /// GetLists gives the Tasks id without braces, while GetFields gives lookup list ids with
        /// braces.
        /// </summary>
        private const string TasksId = "6a1d0c6e-8f3b-4b0e-9a51-2f1c3d4e5a02";

        private static ServerSite OpenSite()
        {
            // Only the site address is set in the QueryInfo.
            return new ServerSite(new QueryInfo { SharePointUri = "http://localhost" });
        }

        [Fact]
        public void BrowsesTheSite()
        {
            using (ServerSite site = OpenSite())
            {
                Assert.Equal("CYROMEX Demo", site.Title);
                Assert.Equal(new[] { "Projects", "Support" }, site.GetSites().Select(s => s.Title));
                // Each subsite carries its own URL below the site's address.
                Assert.Equal("http://localhost/projects", site.GetSites()[0].SharePointUri);
                Assert.Equal(new[] { "Categories", "Tasks", "Calendar" }, site.GetLists().Select(l => l.Name));
                Assert.Equal(TasksId, site.GetLists()[1].Id);
                Assert.Equal(new[] { "All Items", "My Tasks" }, site.GetViews("Tasks").Select(v => v.Title));
            }
        }

        [Fact]
        public void ReadsFieldsWithTheirLookupChoiceAndBaseType()
        {
            using (ServerSite site = OpenSite())
            {
                Dictionary<string, FieldObject> fields = site.GetFields(TasksId).ToDictionary(f => f.InternalName);
                // GetFields leaves out the ID field.
                Assert.False(fields.ContainsKey("ID"));
                Assert.Equal("{6a1d0c6e-8f3b-4b0e-9a51-2f1c3d4e5a01}", fields["Category"].LookupList);
                Assert.Equal("Title", fields["Category"].ShowField);
                Assert.Equal("Not Started", fields["Status"].DefaultChoice);
                // Choice fields give their choices as raw CHOICES XML; Tags does the same, and a
                // text field such as Title gives null.
                Assert.Equal("<CHOICES><CHOICE>Not Started</CHOICE><CHOICE>In Progress</CHOICE><CHOICE>Completed</CHOICE></CHOICES>", fields["Status"].ChoiceList);
                Assert.Equal("<CHOICES><CHOICE>Urgent</CHOICE><CHOICE>Customer</CHOICE></CHOICES>", fields["Tags"].ChoiceList);
                Assert.Equal("Number", fields["Rating"].TypeAsString);
                Assert.Null(fields["Title"].ChoiceList);
                // Lookup values come from the lookup list, in that list's order.
                Assert.Equal(new[] { "Hardware", "Software", "Network" }, site.GetLookupValues(fields["Category"]));
            }
        }

        [Fact]
        public void RunsAQueryWithAndWithoutParameters()
        {
            XmlDocument query = new XmlDocument();
            // One placeholder, [Status], is used in two Value elements.
            query.LoadXml("<Query><Where><Or><Eq><FieldRef Name='Status' /><Value Type='Choice'>[Status]</Value></Eq>"
                + "<Eq><FieldRef Name='Title' /><Value Type='Text'>[Status]</Value></Eq></Or></Where></Query>");
            using (ServerSite site = OpenSite())
            {
                DataTable all = site.GetListItems("Tasks", query);
                Assert.Equal(3, all.Rows.Count);
                Assert.Equal("Order laptops", all.Rows[0]["Title"]);

                List<CamlParameter> parameters = new List<CamlParameter> { new CamlParameter { ParameterName = "Status", ParameterValue = "Completed" } };
                // The parameter is named without brackets, and all three rows still come back.
                Assert.Equal(3, site.GetListItems("Tasks", query, parameters).Rows.Count);
                // The call rewrites the caller's parameter name to the bracketed form.
                Assert.Equal("[Status]", parameters[0].ParameterName);
                XmlNodeList values = query.SelectNodes("//Value");
                // Both Values still read [Status] after the run, so the document is not left
                // filled.
                Assert.Equal("[Status]", values[0].InnerText);
                Assert.Equal("[Status]", values[1].InnerText);

                string token = string.Empty;
                // Both change queries give null against this host.
                Assert.Null(site.GetListItemChanges("Tasks", "2026-01-01T00:00:00", query));
                Assert.Null(site.GetListItemChangesSinceToken("Tasks", ref token, query));
            }
        }

        [Fact]
        public void LeavesAHalfBracketedParameterNameUnmatched()
        {
            XmlDocument query = new XmlDocument();
            query.LoadXml("<Query><Where><Eq><FieldRef Name='Title' /><Value Type='Text'>[Title]</Value></Eq></Where></Query>");
            // "[Title" starts with a bracket but does not end with one.
            List<CamlParameter> parameters = new List<CamlParameter> { new CamlParameter { ParameterName = "[Title", ParameterValue = "x" } };
            using (ServerSite site = OpenSite())
            {
                site.GetListItems("Tasks", query, parameters);
            }

            // A half-bracketed name stays as it was, while a bare name such as Status in the test
            // above gains brackets.
            Assert.Equal("[Title", parameters[0].ParameterName);
        }
    }
}
