namespace CYROMEX.SharePoint.CAML.Enumerations {
	/// <summary>
	/// The base data types a custom field type is mapped to.
	/// </summary>
	public enum DataTypes {
		Text,
		Boolean,
		Number,
		DateTime,
		User
	}
}
