// Stand-in for SharePoint (not the real product): a field of type Computed.
namespace Microsoft.SharePoint
{
    public class SPFieldComputed : SPField
    {
    }
}
