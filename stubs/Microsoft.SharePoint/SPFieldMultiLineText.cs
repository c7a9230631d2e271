// Stand-in for SharePoint (not the real product): a field of type MultiLineText.
namespace Microsoft.SharePoint
{
    public class SPFieldMultiLineText : SPField
    {
    }
}
