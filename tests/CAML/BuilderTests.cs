/*
 * Checks the CAML that Builder writes into its WhereNode, OrderByNode and QueryOptionsNode. It
 * covers how Where rows nest under their combiners, when fields are referred to by ID, how dates
 * become ISO 8601 text under any culture, and how query options are replaced and removed. Each
 * test compares exact XML strings, so attribute order, quoting and empty-element spacing all
 * count.
 */
namespace CYROMEX.Tests.CAML
{
    using System;
    using System.Globalization;
    using System.Threading;
    using CYROMEX.SharePoint.CAML;
    using CYROMEX.SharePoint.CAML.Enumerations;
    using Xunit;

    public class BuilderTests
    {
        [Fact]
        public void JoinsWhereRowsToTheLeftUnderTheirCombiners()
        {
            Builder builder = new Builder(CamlTypes.Query);
            bool written = false;
            // The ref overload with no combiner starts the Where clause and sets written; the < in
            // the value comes out escaped as &lt;.
            builder.AddWhereField("Title", "a<b", "Text", "Eq", ref written);
            Assert.True(written);
            Assert.Equal("<Where><Eq><FieldRef Name=\"Title\" /><Value Type=\"Text\">a&lt;b</Value></Eq></Where>", builder.WhereNode.OuterXml);

            // Each combined row wraps everything written so far as the combiner's left operand.
            // After And the clause is And(Eq, Neq), and after Or it is Or(And(Eq, Neq), Gt).
            builder.AddWhereField("Status", "Completed", "Choice", "Neq", "And", out written);
            builder.AddWhereField("Hours", "4", "Number", "Gt", "Or", out written);
            Assert.Equal("<Or><And><Eq><FieldRef Name=\"Title\" /><Value Type=\"Text\">a&lt;b</Value></Eq>"
                + "<Neq><FieldRef Name=\"Status\" /><Value Type=\"Choice\">Completed</Value></Neq></And>"
                + "<Gt><FieldRef Name=\"Hours\" /><Value Type=\"Number\">4</Value></Gt></Or>", builder.WhereNode.InnerXml);
        }

        [Fact]
        public void RefersToFieldsByIdWhenAskedOrGivenAGuid()
        {
            Guid id = new Guid("3f4a5b6c-7d8e-4f90-a1b2-c3d4e5f60005");
            // With IsQueryByFieldName off, a GUID given as text is written as an ID reference,
            // just like the Guid overload.
            Builder builder = new Builder(CamlTypes.Query) { IsQueryByFieldName = false };
            bool written = false;
            builder.AddWhereField(id, "x", "Text", "Eq", ref written);
            builder.AddWhereField(id.ToString(), "y", "Text", "Eq", "Or", out written);
            Assert.Equal(2, builder.WhereNode.SelectNodes("//FieldRef[@ID='" + id + "']").Count);

            // Ascending true writes no Ascending attribute and false writes Ascending="FALSE"; the
            // references keep the order they were added in.
            builder.AddOrderByField(id.ToString(), true);
            builder.AddOrderByField(id, false);
            Assert.Equal("<FieldRef ID=\"" + id + "\" /><FieldRef ID=\"" + id + "\" Ascending=\"FALSE\" />", builder.OrderByNode.InnerXml);
        }

        [Fact]
        public void WritesDateTimeValuesAsMarkupOrIso8601()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // fi-FI writes short dates as day.month.year (5.3.2010), so the Leq value shows that a
            // culture-formatted date is parsed. The finally block restores the culture for other
            // tests.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
            try
            {
                Builder builder = new Builder(CamlTypes.Query);
                bool written = false;
                // A value that starts with markup is kept as XML, written back with double quotes
                // and no spaces around the equals sign.
                builder.AddWhereField("DueDate", "<Today OffsetDays = '-3'/>", "DateTime", "Geq", ref written);
                builder.AddWhereField("DueDate", new DateTime(2010, 3, 5).ToShortDateString(), "DateTime", "Leq", "And", out written);
                // Text already in ISO form gets a Z appended with no time-zone shift, so 14:30
                // stays 14:30.
                builder.AddWhereField("Modified", "2010-03-05T14:30:00", "DateTime", "Eq", "And", out written);
                builder.AddQueryOptionField("CalendarDate", new DateTime(2010, 3, 5, 14, 30, 0));
                Assert.Equal("<Today OffsetDays=\"-3\" />", builder.WhereNode.SelectSingleNode("//Geq/Value").InnerXml);
                Assert.Equal("2010-03-05T00:00:00Z", builder.WhereNode.SelectSingleNode("//Leq/Value").InnerXml);
                Assert.Equal("2010-03-05T14:30:00Z", builder.WhereNode.SelectSingleNode("//Eq/Value").InnerXml);
                Assert.Equal("2010-03-05T14:30:00Z", builder.QueryOptionsNode["CalendarDate"].InnerText);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void JoinsTheCalendarClause()
        {
            Builder builder = new Builder(CamlTypes.QueryOptions);
            bool written = false;
            // written starts false, so the And combiner isn't applied and DateRangesOverlap is the
            // whole clause; ThisMonth becomes <Month /> over EventDate, EndDate and RecurrenceID.
            builder.AddWhereField("DateRangesOverlap", OccurrenceTypes.ThisMonth, "And", ref written);
            Assert.Equal("<DateRangesOverlap><FieldRef Name=\"EventDate\" /><FieldRef Name=\"EndDate\" /><FieldRef Name=\"RecurrenceID\" />"
                + "<Value Type=\"DateTime\"><Month /></Value></DateRangesOverlap>", builder.WhereNode.InnerXml);
            Assert.Equal("<QueryOptions />", builder.QueryOptionsNode.OuterXml);
        }

        [Fact]
        public void WritesQueryOptionsThatReadBack()
        {
            Builder builder = new Builder(CamlTypes.QueryOptions);
            builder.AddQueryOptionField("RowLimit", "10");
            // A second RowLimit replaces the first in place rather than adding an element, so
            // RowLimit stays first in the output with the value 5.
            builder.AddQueryOptionField("RowLimit", "5");
            builder.AddQueryOptionField("ExpandUserField", true);
            // For ViewAttributes, true writes Scope="Recursive" rather than the text True.
            builder.AddQueryOptionField("ViewAttributes", true);
            builder.AddQueryOptionField("CalendarDate", new DateTime(2010, 3, 5));
            builder.AddQueryOptionField("Folder", "Lists/Tasks/Archive");
            builder.RemoveQueryOptionField("Folder");
            // Removing an option that was never added (MeetingInstanceID) changes nothing and
            // throws nothing.
            builder.RemoveQueryOptionField("MeetingInstanceID");

            Assert.Equal("<QueryOptions><RowLimit>5</RowLimit><ExpandUserField>True</ExpandUserField><ViewAttributes Scope=\"Recursive\" />"
                + "<CalendarDate>2010-03-05T00:00:00Z</CalendarDate></QueryOptions>", builder.QueryOptionsNode.OuterXml);
            // Reading the stored text back through CreateDateFromISO8601DateTime gives the
            // DateTime that went in.
            Assert.Equal(new DateTime(2010, 3, 5), CYROMEX.UtilityFunctions.CAML.CreateDateFromISO8601DateTime(builder.QueryOptionsNode["CalendarDate"].InnerText));
        }
    }
}
