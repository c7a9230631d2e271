/*
 * Checks that CamlHelper.FormatCAML turns double-quoted attributes into single-quoted ones,
 * indents nested elements by three spaces per level when asked, and returns null for empty input.
 */
namespace CYROMEX.Tests.CQB2010
{
    using CYROMEX.SharePoint.CQB2010;
    using Xunit;

    public class CamlHelperTests
    {
        [Fact]
        public void FormatsWithSingleQuotesAndAnOptionalIndent()
        {
            string caml = "<Query><OrderBy><FieldRef Name=\"Title\" /></OrderBy></Query>";
            Assert.Equal("<Query><OrderBy><FieldRef Name='Title' /></OrderBy></Query>", CamlHelper.FormatCAML(caml, false));
            Assert.Equal("<Query>\r\n   <OrderBy>\r\n      <FieldRef Name='Title' />\r\n   </OrderBy>\r\n</Query>".Replace("\r\n", System.Environment.NewLine), CamlHelper.FormatCAML(caml, true));
            Assert.Null(CamlHelper.FormatCAML(string.Empty, true));
        }
    }
}
