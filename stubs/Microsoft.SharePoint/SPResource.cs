// Stand-in for SharePoint (not the real product): SharePoint's message texts, only those the
// project asks for.
namespace Microsoft.SharePoint
{
    using System.Globalization;

    public static class SPResource
    {
        public static string GetString(string name, params object[] values)
        {
            string text = name == "MissingRequiredQueryString" ? "The query string parameter \"{0}\" is missing." : name;
            return string.Format(CultureInfo.CurrentCulture, text, values);
        }
    }
}
