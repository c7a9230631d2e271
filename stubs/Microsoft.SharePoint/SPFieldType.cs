// Stand-in for SharePoint (not the real product): the field types of the stand-in's data.
namespace Microsoft.SharePoint
{
    public enum SPFieldType
    {
        Invalid,
        Text,
        Note,
        DateTime,
        Counter,
        Choice,
        Lookup,
        Boolean,
        Number,
        Computed,
        MultiChoice,
        Attachments,
        User,
        Recurrence
    }
}
