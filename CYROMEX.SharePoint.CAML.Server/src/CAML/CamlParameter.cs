namespace CYROMEX.SharePoint.CAML {
	/// <summary>
	/// A [Name] placeholder of a query and the value that replaces it.
	/// </summary>
	public class CamlParameter {
		#region public properties
		public string ParameterName {
			get;
			set;
		}

		public string ParameterValue {
			get;
			set;
		}
		#endregion
	}
}
