namespace CYROMEX.SharePoint.CAML.Enumerations {
	/// <summary>
	/// The period of a calendar's recurring events that a DateRangesOverlap clause asks for.
	/// </summary>
	public enum OccurrenceTypes {
		Today,
		ThisWeek,
		ThisMonth,
		ThisYear
	}
}
