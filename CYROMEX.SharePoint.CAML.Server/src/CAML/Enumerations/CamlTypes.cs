namespace CYROMEX.SharePoint.CAML.Enumerations {
	/// <summary>
	/// The CAML element a Builder builds.
	/// </summary>
	public enum CamlTypes {
		Query,
		QueryOptions,
		View
	}
}
