/*
 * Checks the source text CodeSnippetHelper writes for a query in C# and in VB. Each test creates a
 * helper, starts the snippet with BuildCodeSnippet, then adds view fields and query options in any
 * order, and compares the finished CodeSnippet text. Together the tests pin down the helper's
 * rules: double quotes in CAML become single quotes, options come out sorted by name, options
 * passed with false are left out, and dates become DateTime constructors.
 */
namespace CYROMEX.Tests.CQB2010
{
    using System;
    using CYROMEX.SharePoint.CQB2010;
    using Xunit;

    public class CodeSnippetHelperTests
    {
        [Fact]
        public void WritesACSharpSnippetWithViewFieldsAndOptions()
        {
            // The constructor flag picks the language: true here gives C# output, and false in the
            // next test gives VB output.
            CodeSnippetHelper helper = new CodeSnippetHelper(true);
            // With true as the first argument, the generated method returns GetDataTable(); the
            // CAML's double quotes come out as single quotes so the text can sit inside a string
            // literal.
            helper.BuildCodeSnippet(true, true, "<Where><Eq><FieldRef Name=\"Title\" /><Value Type=\"Text\">x</Value></Eq></Where>");
            helper.AddViewFields("<FieldRef Name=\"Title\" />");
            // The options are added as RowLimit, Folder, ExpandUserField, CalendarDate, but the
            // expected text lists them alphabetically, so the helper sorts options by name.
            helper.AddQueryOption("RowLimit", "10", true);
            helper.AddQueryOption("Folder", "Lists/Tasks/Archive", true);
            helper.AddQueryOption("ExpandUserField", true, true);
            // A DateTime value is written as a constructor of year, month and day only; the time
            // of day given here does not appear in the snippet.
            helper.AddQueryOption("CalendarDate", new DateTime(2010, 3, 5, 14, 30, 0), true);
            // Passed with false as the third argument, DateInUtc never appears in the expected
            // snippet.
            helper.AddQueryOption("DateInUtc", true, false);

            Assert.Equal(
                "private DataTable ExecuteQuery(SPList list) \n{ \n   SPQuery qry = new SPQuery(); \n"
                + "   qry.Query = \"<Where><Eq><FieldRef Name='Title' /><Value Type='Text'>x</Value></Eq></Where>\"; \n"
                + "   qry.ViewFields = \"<FieldRef Name='Title' />\"; \n"
                + "   qry.CalendarDate = new DateTime(2010, 3, 5); \n   qry.ExpandUserField = true; \n"
                + "   qry.Folder = list.ParentWeb.GetFolder(\"Lists/Tasks/Archive\"); \n   qry.RowLimit = 10; \n"
                + "   return list.GetItems(qry).GetDataTable(); \n} \n",
                helper.CodeSnippet);
        }

        [Fact]
        public void WritesAVbSnippetWithViewFieldsAndOptions()
        {
            CodeSnippetHelper helper = new CodeSnippetHelper(false);
            // A null query leaves out the qry.Query line, and false as the first argument makes
            // the function return the item collection rather than a data table.
            helper.BuildCodeSnippet(false, true, null);
            helper.AddViewFields("<FieldRef Name=\"Title\" />");
            helper.AddQueryOption("ExpandRecurrence", true, true);
            // A CalendarDate string that does not parse as a date is copied into the VB text as it
            // stands, without quotes.
            helper.AddQueryOption("CalendarDate", "not a date", true);

            Assert.Equal(
                "Private Function ExecuteQuery(ByVal list As SPList) As SPListItemCollection \n   Dim qry As SPQuery = New SPQuery() \n"
                + "   qry.ViewFields = \"<FieldRef Name='Title' />\" \n   qry.CalendarDate = not a date \n   qry.ExpandRecurrence = True \n   return list.GetItems(qry) \nEnd Function \n",
                helper.CodeSnippet);
        }

        [Fact]
        public void WritesAnIsoCalendarDateAsADateTimeAndQuotedTextInSingleQuotes()
        {
            // Both languages must turn the ISO text into the same DateTime call; they differ only
            // in the line ending, which has a semicolon in C#.
            foreach (bool csharp in new[] { true, false })
            {
                CodeSnippetHelper helper = new CodeSnippetHelper(csharp);
                helper.BuildCodeSnippet(false, true, null);
                helper.AddQueryOption("CalendarDate", "2010-03-05T00:00:00Z", true);
                // Quotes inside an option value are written as single quotes, the same as in the
                // query.
                helper.AddQueryOption("ViewAttributes", "Scope=\"FilesOnly\"", true);
                string end = csharp ? "; \n" : " \n";
                Assert.Contains("   qry.CalendarDate = new DateTime(2010, 3, 5)" + end, helper.CodeSnippet);
                Assert.Contains("   qry.ViewAttributes = \"Scope='FilesOnly'\"" + end, helper.CodeSnippet);
            }
        }
    }
}
