/*
 * Drives the layout pages through HTTP as a browser would. A test opens a page for a list id,
 * fills fields with Set, makes Post postbacks for controls that rebuild the form, and uses Click
 * on submit buttons. It then checks the CAML or code in CamlTextBox, the result grid, or where a
 * redirect goes. Filter-row controls only exist after the postback that creates or changes their
 * row, so every Set for a row must come after that Post. Through IClassFixture, all tests in the
 * class share one HostFixture and so one host process.
 */
namespace CYROMEX.Tests.Pages
{
    using System.Text.RegularExpressions;
    using Xunit;

    public class PageTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// Values for the List query parameter that select the Tasks list and the Calendar list on
        /// the host.
        /// </summary>
        private const string Tasks = "{6a1d0c6e-8f3b-4b0e-9a51-2f1c3d4e5a02}";
        private const string Calendar = "{6a1d0c6e-8f3b-4b0e-9a51-2f1c3d4e5a03}";
        private HostFixture host;

        public PageTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Asserts status 200 here, so that a page that fails to load shows up at once rather than
        /// as a later failed field lookup.
        /// </summary>
        private WebPage Open(string page, string list)
        {
            WebPage opened = WebPage.Get(this.host.BaseUrl + "_layouts/" + page + "?List=" + list);
            Assert.Equal(200, opened.Status);
            return opened;
        }

        /// <summary>
        /// Builds the ID path of a control in a numbered filter row; for example, Row(2,
        /// "whereField") gives "WhereWhenControl2$whereField", which WebPage.Name matches against
        /// the end of the full field name.
        /// </summary>
        private static string Row(int row, string control)
        {
            return "WhereWhenControl" + row + "$" + control;
        }

        [Fact]
        public void QueryTypePageLeadsToTheBasicQueryPage()
        {
            WebPage typePage = this.Open("CYROMEXCamlType.aspx", Tasks);
            Assert.Contains("<span>CAML Query Type</span>", typePage.Html);
            // Group 1 holds the whole href, including its query string, so the list id carries
            // over to the basic page.
            string link = Regex.Match(typePage.Html, "href=\"(CYROMEXBasicCamlQuery.aspx[^\"]*)\"").Groups[1].Value;

            WebPage basicPage = WebPage.Get(this.host.BaseUrl + "_layouts/" + link);
            Assert.Equal(200, basicPage.Status);
            Assert.Contains("<span>Basic CAML Query</span>", basicPage.Html);
        }

        [Fact]
        public void PagesWithoutAListIdGiveTheirOwnError()
        {
            // Without a List parameter, both pages answer 500, each with its own message; the
            // basic page's message is HTML-encoded, so its quotes appear as &quot;.
            WebPage typePage = WebPage.Get(this.host.BaseUrl + "_layouts/CYROMEXCamlType.aspx");
            Assert.Equal(500, typePage.Status);
            Assert.Contains("Invalid list ID.", typePage.Html);

            WebPage basicPage = WebPage.Get(this.host.BaseUrl + "_layouts/CYROMEXBasicCamlQuery.aspx");
            Assert.Equal(500, basicPage.Status);
            Assert.Contains("The query string parameter &quot;List&quot; is missing.", basicPage.Html);
        }

        [Fact]
        public void BasicQueryPagePreviewsTheQueryAsCamlAndCode()
        {
            WebPage page = this.Open("CYROMEXBasicCamlQuery.aspx", Tasks);
            page.Set("checkboxViewFields_Title", "on");
            page.Set("checkboxViewFields_Status", "on");
            // Field dropdown values are the field's internal name and its id, joined by "|".
            page.Set("OrderByDropDown1", "DueDate|3f4a5b6c-7d8e-4f90-a1b2-c3d4e5f60005");
            page.Set("SortOrder1", "OrderByDescending1");
            page.Set("Filter", "FilterRadioButton");
            page.Set(Row(1, "valueTextBox"), "Order laptops");
            // The MoreLinkButton postback adds filter row 2; that row's controls exist only in the
            // answer, so row 2 can only be set after this.
            page = page.Post("MoreLinkButton");
            page.Set(Row(2, "whereField"), "Status|3f4a5b6c-7d8e-4f90-a1b2-c3d4e5f60001");
            // Picking a choice field posts back so the row can replace its text box with a
            // dropdown of the field's choices.
            page = page.Post(Row(2, "whereField"));
            page.Set(Row(2, "valueDropDown"), "Completed");
            page = page.Post("MoreLinkButton");
            page.Set(Row(3, "whereField"), "Category|3f4a5b6c-7d8e-4f90-a1b2-c3d4e5f60003");
            page = page.Post(Row(3, "whereField"));
            // After the postback, the lookup field's dropdown is filled with values from its
            // lookup list.
            Assert.Contains(">Network</option>", page.Html);
            page.Set(Row(3, "valueDropDown"), "Network");
            // In the expected CAML, rows 1 and 2 sit inside And, and that And sits in an Or with
            // row 3, so a row's combiner joins it to everything above it.
            page.Set(Row(3, "Combiner"), "radioOr");
            page.Set("RowLimitCheckBox", "on");
            // These checkboxes post back to enable their text boxes; ReadFields skips disabled
            // inputs, so the text box only takes a value after the postback.
            page = page.Post("RowLimitCheckBox");
            page.Set("RowLimitTextBox", "2");
            page.Set("FolderCheckBox", "on");
            page = page.Post("FolderCheckBox");
            page.Set("FolderScope", "FolderRadioButton");
            page = page.Post("FolderRadioButton");
            page.Set("FolderTextBox", "Lists/Tasks/Archive");
            page.Set("PermissionsCheckBox", "on");
            page.Set("ItemIDQueryCheckBox", "on");
            page.Set("Language", "xmlRadioButton");

            page = page.Click("PreviewButton");
            string caml = page.Text("CamlTextBox");
            // (?s) lets . cross line breaks, because the previewed CAML is laid out over several
            // lines.
            Assert.Matches("(?s)<Where>\\s*<Or>\\s*<And>\\s*<Eq>\\s*<FieldRef Name='Title' />\\s*<Value Type='Text'>Order laptops</Value>.*"
                + "<Value Type='Choice'>Completed</Value>.*</And>\\s*<Eq>\\s*<FieldRef Name='Category' />\\s*<Value Type='Lookup'>Network</Value>", caml);
            // The OrderByDescending1 sort choice shows up as Ascending='FALSE'.
            Assert.Matches("(?s)<OrderBy>\\s*<FieldRef Name='DueDate' Ascending='FALSE' />.*<ViewFields>\\s*<FieldRef Name='Title' />\\s*<FieldRef Name='Status' />", caml);

            page.Set("Language", "csharpRadioButton");
            // Switching the language is a postback that renders the same query again as C# code.
            page = page.Post("csharpRadioButton");
            Assert.Contains("qry.Folder = list.ParentWeb.GetFolder(\"Lists/Tasks/Archive\");", page.Text("CamlTextBox"));
            Assert.Contains("qry.RowLimit = 2;", page.Text("CamlTextBox"));
            Assert.Contains("qry.IncludePermissions = true;", page.Text("CamlTextBox"));
            Assert.Contains("qry.ItemIDQuery = true;", page.Text("CamlTextBox"));
            // The lazy .*? stops at the first </table> after the grid's id, so only the grid's own
            // markup is checked.
            string grid = Regex.Match(page.Html, "id=\"ResultControl1_camlGridView\".*?</table>", RegexOptions.Singleline).Value;
            // The grid must hold the expected row and must leave out an item and a column that the
            // expected result does not contain.
            Assert.Contains("<td>Renew licences</td><td>Not Started</td>", grid);
            Assert.DoesNotContain("Replace switch", grid);
            Assert.DoesNotContain("Hours", grid);
            page.Set("Language", "vbRadioButton");
            page = page.Post("vbRadioButton");
            Assert.Contains("Dim qry As SPQuery = New SPQuery()", page.Text("CamlTextBox"));
        }

        [Fact]
        public void DeletingAFilterRowMovesTheRowsBelowUp()
        {
            WebPage page = this.Open("CYROMEXBasicCamlQuery.aspx", Tasks);
            page.Set("Filter", "FilterRadioButton");
            page.Set(Row(1, "valueTextBox"), "one");
            page = page.Post("MoreLinkButton");
            page.Set(Row(2, "valueTextBox"), "two");
            page = page.Post("MoreLinkButton");
            // A user field turns row 3's value control into a people picker, whose account box is
            // posted as valuePeoplePicker$Accounts.
            page.Set(Row(3, "whereField"), "AssignedTo|3f4a5b6c-7d8e-4f90-a1b2-c3d4e5f60004");
            page = page.Post(Row(3, "whereField"));
            page.Set(Row(3, "valuePeoplePicker$Accounts"), "alice");
            page.Set(Row(3, "Combiner"), "radioOr");
            page.Set(Row(3, "operatorDropDownList"), "Gt");

            // Deleting row 2 moves row 3 up into its place, with its field, picker value, operator
            // and combiner, and row 3's controls disappear.
            page = page.Post(Row(2, "DeleteColumnLinkButton"));
            Assert.DoesNotContain(Row(3, "whereField"), page.Html);
            // After the round trip, the picker holds the resolved display name instead of the
            // typed account.
            Assert.Equal("Alice Jansen", page.Fields[page.Name(Row(2, "valuePeoplePicker$Accounts"))]);
            Assert.Equal("radioOr", page.Fields[page.Name(Row(2, "Combiner"))]);

            page.Set("Language", "xmlRadioButton");
            // ByIDRadioButton writes FieldRef ID='…' in place of Name='…'.
            page.Set("FieldRef", "ByIDRadioButton");
            page = page.Click("PreviewButton");
            // The former row 3 now joins row 1 with Or and keeps its Gt operator, which shows that
            // the combiner moved with the row.
            Assert.Matches("(?s)<Or>\\s*<Eq>\\s*<FieldRef ID='fa564e0f-0c70-4ab9-b863-0177e6ddd247' />\\s*<Value Type='Text'>one</Value>.*"
                + "<Gt>\\s*<FieldRef ID='3f4a5b6c-7d8e-4f90-a1b2-c3d4e5f60004' />\\s*<Value Type='User'>Alice Jansen</Value>", page.Text("CamlTextBox"));
        }

        [Fact]
        public void TheTenthFilterRowCanBeDeleted()
        {
            WebPage page = this.Open("CYROMEXBasicCamlQuery.aspx", Tasks);
            // Nine More postbacks take the form from row 1 up to row 10.
            for (int row = 2; row <= 10; row++)
            {
                page = page.Post("MoreLinkButton");
            }

            // Deleting the last row must still answer 200 and must leave rows 1 to 9.
            page = page.Post(Row(10, "DeleteColumnLinkButton"));
            Assert.Equal(200, page.Status);
            Assert.Contains(Row(9, "valueTextBox"), page.Html);
            Assert.DoesNotContain(Row(10, "valueTextBox"), page.Html);

            // More with all ten rows shown adds none, so a middle row still deletes.
            page = page.Post("MoreLinkButton");
            page = page.Post("MoreLinkButton");
            // Deleting row 5 moves rows 6 to 10 up, so 9 is again the highest row left.
            page = page.Post(Row(5, "DeleteColumnLinkButton"));
            Assert.Equal(200, page.Status);
            Assert.Contains(Row(9, "valueTextBox"), page.Html);
            Assert.DoesNotContain(Row(10, "valueTextBox"), page.Html);
        }

        [Fact]
        public void DateFilterWithPeriodsAddedToNowIsTodayWithAnOffset()
        {
            WebPage page = this.Open("CYROMEXBasicCamlQuery.aspx", Tasks);
            page.Set("Filter", "FilterRadioButton");
            page.Set(Row(1, "whereField"), "DueDate|3f4a5b6c-7d8e-4f90-a1b2-c3d4e5f60005");
            page = page.Post(Row(1, "whereField"));
            // With Now chosen, Add to date checked and 3 periods, and the period unit left at its
            // default, the value becomes <Today OffsetDays='+3' />; the + is escaped in the
            // pattern.
            page.Set(Row(1, "valueDateControl$DateType"), "NowRadioButton");
            page.Set(Row(1, "valueDateControl$AddToDateCheckBox"), "on");
            page.Set(Row(1, "valueDateControl$NumberOfPeriodsTextBox"), "3");
            page.Set("Language", "xmlRadioButton");
            page = page.Click("PreviewButton");
            Assert.Matches("<Value Type='DateTime'>\\s*<Today OffsetDays='\\+3' />", page.Text("CamlTextBox"));
        }

        [Fact]
        public void SaveNeedsANameAndLandsOnTheQueryListsView()
        {
            WebPage page = this.Open("CYROMEXBasicCamlQuery.aspx", Tasks);
            page.Set("OrderByDropDown1", "Title|fa564e0f-0c70-4ab9-b863-0177e6ddd247");
            // Without a name, the save answers 200 with the validator message in place of a
            // redirect, so nothing is saved.
            WebPage refused = page.Click("SaveButton");
            Assert.Equal(200, refused.Status);
            Assert.Matches("<span id=\"NameRfv\"[^>]*>You must give the query a name.</span>", refused.Html);

            // The name is set on the first page, not on the refused answer, so the retry posts the
            // same form state plus the name.
            page.Set("NameTextBox", "Tasks by title");
            // A successful save answers 302; WebPage does not follow redirects, so the test reads
            // Location and trims its leading slash because BaseUrl already ends in one.
            WebPage saved = page.Click("TopSaveButton");
            Assert.Equal(302, saved.Status);
            WebPage view = WebPage.Get(this.host.BaseUrl + saved.Location.TrimStart('/'));
            Assert.Contains("Caml Query List", view.Html);
            Assert.Contains("<td>Tasks by title</td><td>Tasks</td>", view.Html);
            // The saved query text appears HTML-encoded in the view and starts with Query and
            // OrderBy.
            Assert.Contains("&lt;Query&gt;&lt;OrderBy&gt;&lt;FieldRef Name=&#39;Title&#39; /&gt;", view.Html);
        }

        [Fact]
        public void CancelGoesBackToTheListsView()
        {
            WebPage page = this.Open("CYROMEXBasicCamlQuery.aspx", Tasks);
            // Cancel redirects to the list's own view, whose heading names the list.
            WebPage cancelled = page.Click("TopCancelButton");
            Assert.Equal(302, cancelled.Status);
            WebPage view = WebPage.Get(this.host.BaseUrl + cancelled.Location.TrimStart('/'));
            Assert.Contains("<h2>Tasks</h2>", view.Html);
        }

        [Fact]
        public void CalendarRecurrenceJoinsDateRangesOverlapIntoTheWhere()
        {
            WebPage page = this.Open("CYROMEXBasicCamlQuery.aspx", Calendar);
            // The recurrence checkbox is only checked for on the calendar list's page.
            Assert.Contains("ExpandRecurrenceCheckBox", page.Html);
            page.Set("Filter", "FilterRadioButton");
            page.Set(Row(1, "valueTextBox"), "Release");
            page.Set("ExpandRecurrenceCheckBox", "on");
            // No language is chosen, and the expected lines are C#, so C# is the page's default
            // output.
            page.Set("Occurrence", "OccurenceWeekRadioButton");
            page = page.Click("PreviewButton");
            Assert.Contains("qry.ExpandRecurrence = true;", page.Text("CamlTextBox"));
            // The digits are left open because CalendarDate comes from the page and is not set by
            // the test.
            Assert.Matches("qry.CalendarDate = new DateTime\\(\\d+, \\d+, \\d+\\);", page.Text("CamlTextBox"));
            // The week occurrence adds a DateRangesOverlap over EventDate, EndDate and
            // RecurrenceID, joined by And to the typed filter.
            Assert.Contains("qry.Query = \"<Where><And><Eq><FieldRef Name='Title' /><Value Type='Text'>Release</Value></Eq><DateRangesOverlap>"
                + "<FieldRef Name='EventDate' /><FieldRef Name='EndDate' /><FieldRef Name='RecurrenceID' /><Value Type='DateTime'><Week /></Value>"
                + "</DateRangesOverlap></And></Where>\";", page.Text("CamlTextBox"));
        }

        [Fact]
        public void PreviewPageRequeriesIntoTheGrid()
        {
            // When first opened, the preview page shows a Close button and no result rows.
            WebPage page = this.Open("CYROMEXPreviewCamlQuery.aspx", Tasks);
            Assert.Contains("value=\"Close\"", page.Html);
            Assert.DoesNotContain("Order laptops", page.Html);
            page.Set("Language", "vbRadioButton");
            // The language postback runs the query, which fills the grid, and renders a VB
            // function that returns a DataTable.
            page = page.Post("vbRadioButton");
            Assert.Contains("<td>Order laptops</td>", page.Html);
            Assert.Contains("Private Function ExecuteQuery(ByVal list As SPList) As DataTable", page.Text("CamlTextBox"));
        }
    }
}
