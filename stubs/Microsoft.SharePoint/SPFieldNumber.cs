// Stand-in for SharePoint (not the real product): a field of type Number.
namespace Microsoft.SharePoint
{
    public class SPFieldNumber : SPField
    {
    }
}
