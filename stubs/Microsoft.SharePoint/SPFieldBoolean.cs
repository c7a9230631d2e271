// Stand-in for SharePoint (not the real product): a field of type Boolean.
namespace Microsoft.SharePoint
{
    public class SPFieldBoolean : SPField
    {
    }
}
