namespace CYROMEX.SharePoint.CAML {
	/// <summary>
	/// Describes a list or document library of a site.
	/// </summary>
	public class ListInfo {
		#region public properties
		/// <summary>
		/// Gets or sets the ID of the list.
		/// </summary>
		public string Id {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the title of the list.
		/// </summary>
		public string Name {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the URL of the list's icon.
		/// </summary>
		public string ImageUrl {
			get;
			set;
		}
		#endregion
	}
}
