namespace CYROMEX.SharePoint.CAML {
	/// <summary>
	/// Describes the site a query is executed against.
	/// </summary>
	public class QueryInfo {
		#region public properties
		/// <summary>
		/// Gets or sets the URL of the site.
		/// </summary>
		public string SharePointUri {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the title of the site.
		/// </summary>
		public string Title {
			get;
			set;
		}
		#endregion
	}
}
