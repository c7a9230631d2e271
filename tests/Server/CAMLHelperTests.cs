/*
 * Runs CAMLHelper against a saved .caml file and against a query document. The file's comment
 * header gives the connection and list, and a missing list name is refused. The query can be read
 * as a DataTable or as XML. Running with or without parameters leaves the caller's query document
 * holding its placeholders.
 */
namespace CYROMEX.Tests.Server
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Xml;
    using CYROMEX.SharePoint.CAML;
    using CYROMEX.SharePoint.CAML.Server;
    using Xunit;

    public class CAMLHelperTests
    {
        [Fact]
        public void RunsASavedCamlFile()
        {
            // The file is copied to the test output directory, and its header names the site and
            // list that the query runs against.
            CAMLHelper helper = new CAMLHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpenTasks.caml"));

            DataTable table = helper.ExecuteQuery();
            // The columns come out in the order Title, Status, DueDate.
            Assert.Equal(new[] { "Title", "Status", "DueDate" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName });
            Assert.Equal(3, table.Rows.Count);

            XmlDocument xml = new XmlDocument();
            // The XML form has an ItemCount on its root, and each row is an element whose fields
            // are attributes prefixed ows_.
            xml.LoadXml(helper.ExecuteXmlQuery());
            Assert.Equal("3", xml.DocumentElement.GetAttribute("ItemCount"));
            Assert.Equal("Order laptops", ((XmlElement)xml.DocumentElement.FirstChild).GetAttribute("ows_Title"));
        }

        [Fact]
        public void FailsWithoutAListNameInTheFile()
        {
            string path = Path.GetTempFileName();
            // The header gives a Url but no ListName, so running the query throws
            // ApplicationException with the message below.
            File.WriteAllText(path, "<!--\nUrl=http://localhost\n--><View><Query /></View>");
            ApplicationException error = Assert.Throws<ApplicationException>(() => new CAMLHelper(path).ExecuteQuery());
            Assert.Equal("List name is invalid.", error.Message);
        }

        [Fact]
        public void KeepsTheQueryDocumentsPlaceholdersForTheNextRun()
        {
            XmlDocument query = new XmlDocument();
            query.LoadXml("<Query><Where><And><Leq><FieldRef Name='DueDate' /><Value Type='DateTime'>[Until]</Value></Leq>"
                + "<Eq><FieldRef Name='Title' /><Value Type='Text'>[Title]</Value></Eq></And></Where></Query>");
            using (CAMLHelper helper = new CAMLHelper("http://localhost", "Tasks", query))
            {
                Assert.Equal(3, helper.ExecuteQuery().Rows.Count);
                // The parameter name is given without brackets, and both runs return all three
                // rows.
                Assert.Equal(3, helper.ExecuteQuery(new List<CamlParameter> { new CamlParameter { ParameterName = "Title", ParameterValue = "x" } }).Rows.Count);
            }

            // After both runs and Dispose, the caller's document still holds [Until] and [Title],
            // so one XmlDocument can be used again for the next run.
            XmlNodeList values = query.SelectNodes("//Value");
            Assert.Equal("[Until]", values[0].InnerText);
            Assert.Equal("[Title]", values[1].InnerText);
        }
    }
}
