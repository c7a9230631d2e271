// Stand-in for SharePoint (not the real product): list template numbers, only those the project
// and the stand-in's data use.
namespace Microsoft.SharePoint
{
    public enum SPListTemplateType
    {
        GenericList = 100,
        Events = 106,
        Agenda = 201
    }
}
