// Stand-in for SharePoint (not the real product): a field of type Text.
namespace Microsoft.SharePoint
{
    public class SPFieldText : SPField
    {
    }
}
