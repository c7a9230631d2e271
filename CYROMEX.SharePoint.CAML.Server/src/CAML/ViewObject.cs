namespace CYROMEX.SharePoint.CAML {
	/// <summary>
	/// Describes a view of a list.
	/// </summary>
	public class ViewObject {
		#region constructor
		public ViewObject(string title, string id) {
			this.Title = title;
			this.Id = id;
		}
		#endregion

		#region public properties
		public string Title {
			get;
			private set;
		}

		public string Id {
			get;
			private set;
		}
		#endregion
	}
}
