/*
 * Declares what the CAML tooling needs from a SharePoint site: its title, its sub-sites as
 * QueryInfo, its lists, views and fields, and a lookup field's values. It also declares queries
 * that return DataTables, either plain, filled from CamlParameter values, or limited to changes
 * since a date or a change token.
 */
namespace CYROMEX.SharePoint.CAML {
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data;
	using System.Xml;

	/// <summary>
	/// Defines a SharePoint site that CAML queries are executed against.
	/// </summary>
	public interface ISite {
		#region properties
		/// <summary>
		/// Gets the title of the site.
		/// </summary>
		string Title {
			get;
		}
		#endregion

		#region methods
		Collection<ListInfo> GetLists();

		Collection<QueryInfo> GetSites();

		DataTable GetListItems(string listName, XmlDocument queryDoc);

		DataTable GetListItems(string listName, XmlDocument queryDoc, List<CamlParameter> parameters);

		DataTable GetListItemChanges(string listName, string since, XmlDocument queryDoc);

		DataTable GetListItemChanges(string listName, string since, XmlDocument queryDoc, List<CamlParameter> parameters);

		/// <summary>
		/// changeToken is passed by ref so an implementation can hand back the token to use on the
		/// next call.
		/// </summary>
		DataTable GetListItemChangesSinceToken(string listName, ref string changeToken, XmlDocument queryDoc);

		/// <summary>
		/// Takes the list's Id as text, while the other list methods take its name.
		/// </summary>
		Collection<FieldObject> GetFields(string listGuid);

		Collection<string> GetLookupValues(FieldObject field);

		Collection<ViewObject> GetViews(string listName);
		#endregion
	}
}
