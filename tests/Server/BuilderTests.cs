/*
 * Checks that Builder finds every bracketed placeholder in a query's Value elements, but only
 * fills the ones in DateTime values. It also checks that the filled text is ISO 8601 in UTC
 * whatever the thread culture, and that the value is written back into the XmlDocument the Builder
 * was given.
 */
namespace CYROMEX.Tests.Server
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Xml;
    using CYROMEX.SharePoint.CAML;
    using Xunit;

    public class BuilderTests
    {
        [Fact]
        public void FindsAndFillsOnlyPlaceholdersInDateTimeValues()
        {
            XmlDocument query = new XmlDocument();
            query.LoadXml("<Where><And><Eq><FieldRef Name='Title' /><Value Type='Text'>[Title]</Value></Eq><And>"
                + "<Geq><FieldRef Name='DueDate' /><Value Type='DateTime'>[From]</Value></Geq>"
                + "<Eq><FieldRef Name='Status' /><Value Type='Text'>Open</Value></Eq></And></And></Where>");
            CYROMEX.SharePoint.CAML.Server.Builder builder = new CYROMEX.SharePoint.CAML.Server.Builder(query);

            // Placeholders are listed in document order with their brackets and empty values;
            // [Title] is listed too, so finding them does not depend on the value type.
            List<CamlParameter> parameters = builder.GetEmptyParameterStructure();
            Assert.Equal(new[] { "[Title]", "[From]" }, parameters.Select(p => p.ParameterName));
            Assert.All(parameters, p => Assert.Equal(string.Empty, p.ParameterValue));

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The Finnish culture formats dates differently from ISO 8601; the finally block
            // restores the caller's culture even if the call throws.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
            try
            {
                builder.ReplaceDateTimeParameterValues(ref parameters);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // Only the DateTime placeholder gets a value, and that value is also written into the
            // document, while the Text value keeps [Title].
            Assert.Equal(string.Empty, parameters[0].ParameterValue);
            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ$", parameters[1].ParameterValue);
            Assert.Equal(parameters[1].ParameterValue, query.SelectNodes("//Value")[1].InnerText);
            Assert.Equal("[Title]", query.SelectNodes("//Value")[0].InnerText);
        }
    }
}
