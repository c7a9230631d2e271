// Stand-in for SharePoint (not the real product): a field of type DateTime.
namespace Microsoft.SharePoint
{
    public class SPFieldDateTime : SPField
    {
    }
}
