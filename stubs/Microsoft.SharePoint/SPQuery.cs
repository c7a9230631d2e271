// Stand-in for SharePoint (not the real product): a query's settings. Only RowLimit and ViewFields
// change what the stand-in's SPList.GetItems gives.
namespace Microsoft.SharePoint
{
    using System;

    /// <summary>
    /// SharePoint's SPQuery also has members this stub lacks, such as ListItemCollectionPosition.
    /// </summary>
    public class SPQuery
    {
        public string Query { get; set; }

        public string ViewFields { get; set; }

        public uint RowLimit { get; set; }

        public SPFolder Folder { get; set; }

        public bool DatesInUtc { get; set; }

        public bool IncludeMandatoryColumns { get; set; }

        public bool ExpandUserField { get; set; }

        public bool ExpandRecurrence { get; set; }

        public DateTime CalendarDate { get; set; }

        public bool RecurrenceOrderBy { get; set; }

        public int MeetingInstanceId { get; set; }

        public string ViewAttributes { get; set; }

        public bool IncludeAttachmentUrls { get; set; }

        public bool IncludeAttachmentVersion { get; set; }

        public bool IncludeAllUserPermissions { get; set; }

        public bool IncludePermissions { get; set; }

        public bool IndividualProperties { get; set; }

        public bool ItemIdQuery { get; set; }
    }
}
