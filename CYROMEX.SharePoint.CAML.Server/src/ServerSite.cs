namespace CYROMEX.SharePoint.CAML.Server {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data;
	using System.Security;
	using System.Xml;
	using Microsoft.SharePoint;
	using CYROMEX.SharePoint.CAML.Enumerations;

	/// <summary>
	/// Defines the object that retrieves data from Microsoft Windows 
	/// SharePoint Services sites through the server object model.
	/// </summary>
	public sealed class ServerSite : ISite, IDisposable {
		#region private variables
#pragma warning disable 414
        private SPSite site;
        private SPWeb web;
		private string title;
#pragma warning restore 414
		#endregion private variables

		#region constructor
		/// <summary>
		/// Internal constructor which creates a new instance of the ServerSite class.
		/// </summary>
		/// <param name="siteUrl">The URL of the site the requests will be executed against.</param>
		internal ServerSite(string siteUrl) {
			this.SiteUrl = siteUrl;
		}

		/// <summary>
		/// Overloaded constructor that populates variables from the user interface.
		/// </summary>
		/// <param name="queryInfo">Queryinfo object that is populated by the front-end.</param>
		public ServerSite(QueryInfo queryInfo) {
			this.SiteUrl = queryInfo.SharePointUri;
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets SiteUrl, which is the base URL of the Microsoft Windows 
		/// SharePoint Services virtual server we are executing a CAML statement against.
		/// </summary>
		public string SiteUrl {
			get;
            set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the ISite is running from a Microsoft
		/// Office front-end application.
		/// </summary>
		public bool IsClient {
			get;
            set;
		}

		/// <summary>
		/// Gets the root SPWeb object for the current ServerSite object.
		/// </summary>
		internal SPWeb Web {
			get {
				if (this.web == null) {
					// The SPSite and the SPWeb it opens stay cached until Dispose is called.
					this.site = new SPSite(this.SiteUrl);
					web = this.site.OpenWeb();
				}

				return web;
			}
		}
		#endregion

		#region ISite members
		#region ISite properties
		/// <summary>
		/// Gets the title of the current ISite.
		/// </summary>
		public string Title {
			get {
				// The title is cached only when it is non-empty, so an empty site title is read
				// again on every call.
				if (string.IsNullOrEmpty(this.title)) {
					title = Web.Title;
				}

				return this.title;
			}
		}
		#endregion

		#region ISite methods
		/// <summary>
		/// Gets all the lists and document libraries in the ISite.
		/// </summary>
		/// <returns>A collection of ListInfo objects describing the lists.</returns>
		public Collection<ListInfo> GetLists() {
			Collection<ListInfo> lists = new Collection<ListInfo>();

			foreach (SPList list in this.Web.Lists) {
				lists.Add(
					new ListInfo {
						Id = list.ID.ToString(),
						Name = list.Title,
						ImageUrl = list.ImageUrl
					});
			}

			return lists;
		}

		/// <summary>
		/// Gets all the subwebs in the ISite.
		/// </summary>
		/// <returns>A collection of QueryInfo objects describing the subwebs.</returns>
		public Collection<QueryInfo> GetSites() {
			Collection<QueryInfo> subSites = new Collection<QueryInfo>();

			// Each subweb is only read for its URL and title, then disposed.
			foreach (SPWeb subSite in this.Web.Webs) {
				subSites.Add(
					new QueryInfo {
						SharePointUri = subSite.Url,
						Title = subSite.Title
					});
				subSite.Dispose();
			}

			return subSites;
		}

		/// <summary>
		/// Executes a query on a list and gets the results as a DataTable.
		/// </summary>
		/// <param name="listName">A string representing the qualified name 
		/// of the list we are executing against.</param>
		/// <param name="queryDoc">An XmlDocument object containing the query to execute.</param>
		/// <returns>A DataTable object containing the results of the query.</returns>
		public DataTable GetListItems(string listName, XmlDocument queryDoc) {
			// Each call makes a fresh helper, which opens its own SPWeb apart from this site's web
			// and disposes it with the helper.
			using (CAMLHelper helper = new CAMLHelper(this.SiteUrl, listName, queryDoc)) {
				return helper.ExecuteQuery();
			}
		}

		/// <summary>
		/// Executes a query on a list and gets the results as a DataTable.
		/// </summary>
		/// <param name="listName">A string representing the qualified name 
		/// of the list we are executing against.</param>
		/// <param name="queryDoc">An XmlDocument object containing the query to execute.</param>
		/// <param name="parameters">A list of parameters. This function replaces the parameters
		/// in the queryDoc with the values passed, and then executes the DataTable.</param>
		/// <returns>A DataTable object containing the results of the query.</returns>
		public DataTable GetListItems(string listName, XmlDocument queryDoc, List<CamlParameter> parameters) {
			using (CAMLHelper helper = new CAMLHelper(this.SiteUrl, listName, queryDoc)) {
				return helper.ExecuteQuery(parameters);
			}
		}

		/// <summary>
		/// Not supported on the server; always returns null.
		/// </summary>
		/// <param name="listName">A string representing the qualified name of the list we are
		/// executing against.</param>
		/// <param name="since">DateTime string representing the cut-off date for the query.
		/// The date must be in the form: yyyy-mm-ddThh:mm:ss.</param>
		/// <param name="queryDoc">An XmlDocument object containing the query to execute.</param>
		/// <returns>Always null.</returns>
		public DataTable GetListItemChanges(string listName, string since, XmlDocument queryDoc) {
			return null;
		}

		/// <summary>
		/// Not supported on the server; always returns null.
		/// </summary>
		/// <param name="listName">A string representing the qualified name of the list
		/// we are executing against.</param>
		/// <param name="since">DateTime string representing the cut-off date for the query.
		/// The date must be in the form: yyyy-mm-ddThh:mm:ss.</param>
		/// <param name="queryDoc">An XmlDocument object containing the query to execute.</param>
		/// <param name="parameters">A list of parameters.</param>
		/// <returns>Always null.</returns>
		public DataTable GetListItemChanges(string listName, string since, XmlDocument queryDoc, List<CamlParameter> parameters) {
			return null;
		}

		/// <summary>
		/// Not supported on the server; always returns null.
		/// </summary>
		/// <param name="listName">A string representing the qualified name of the list
		/// we are executing against.</param>
		/// <param name="changeToken">If provided, a valid string change token that indicates
		/// when the query was last executed. Empty string if the query has never been run.</param>
		/// <param name="queryDoc">An XmlDocument object containing the query to execute.</param>
		/// <returns>Always null.</returns>
		public DataTable GetListItemChangesSinceToken(string listName, ref string changeToken, XmlDocument queryDoc) {
			return null;
		}

		/// <summary>
		/// Gets all the visible fields in a specific list.
		/// </summary>
		/// <param name="listGuid">A string representing the ID of the list
		/// we are executing against.</param>
		/// <returns>A collection of FieldObject objects representing all the fields in the list.</returns>
		public Collection<FieldObject> GetFields(string listGuid) {
			Collection<FieldObject> fields = new Collection<FieldObject>();
			SPList list;
			
			// Throws FormatException when listGuid is not a valid GUID, and the lookup throws when
			// no list has that ID.
			list = this.Web.Lists[new System.Guid(listGuid)];

			// these are the easy fields
			foreach (SPField field in list.Fields) {
				if (!field.Hidden) {
					FieldObject fieldOb = new FieldObject(field.Title, field.Id, field.InternalName, field.TypeAsString);
					// The field type Invalid is treated as a custom field type and mapped to a
					// base type in the else branch.
					if (field.Type != SPFieldType.Invalid) {
						// special cases: 
						//   for lookup fields, need to get the lookup list and the lookup field
						//   for choice fields, get the default value and the choices in the field
						if (field is SPFieldLookup) {
							SPFieldLookup lookupField = (SPFieldLookup)field;
							fieldOb.LookupList = lookupField.LookupList;
							fieldOb.ShowField = lookupField.LookupField;
						} else if (field is SPFieldChoice) {
							SPFieldChoice choiceField = (SPFieldChoice)field;
							fieldOb.DefaultChoice = choiceField.DefaultValue;

							// also we need to add the field's valid values
							fieldOb.ChoiceList = "<CHOICES>";
							// Choice text is XML-escaped, so a choice containing "<" or "&" keeps
							// ChoiceList well formed.
							foreach (string choiceString in choiceField.Choices) {
								fieldOb.ChoiceList = fieldOb.ChoiceList + "<CHOICE>" + SecurityElement.Escape(choiceString) + "</CHOICE>";
							}
							fieldOb.ChoiceList += "</CHOICES>";
						}
						else if (field is SPFieldMultiChoice)
						{
							SPFieldMultiChoice multiField = (SPFieldMultiChoice)field;
							fieldOb.DefaultChoice = multiField.DefaultValue;

							// also we need to add the field's valid values
							fieldOb.ChoiceList = "<CHOICES>";
							foreach (string choiceString in multiField.Choices)
							{
								fieldOb.ChoiceList = fieldOb.ChoiceList + "<CHOICE>" + SecurityElement.Escape(choiceString) + "</CHOICE>";
							}
							fieldOb.ChoiceList += "</CHOICES>";
						}
					}
					else
					{
						fieldOb.TypeAsString = ServerSite.GetBaseTypeFromCustomField(field);
					}

					fields.Add(fieldOb);
				}
			}

			return fields;
		}

		// gets the base type name for a custom field 
		private static string GetBaseTypeFromCustomField(SPField field)
		{
			// Checked in this order, so the first type that matches wins; any other type falls
			// back to "Text".
			if (field is SPFieldText) return DataTypes.Text.ToString();
			if (field is SPFieldBoolean) return DataTypes.Boolean.ToString();
			if (field is SPFieldNumber) return DataTypes.Number.ToString();
			if (field is SPFieldDateTime) return DataTypes.DateTime.ToString();
			if (field is SPFieldUser) return DataTypes.User.ToString();

			return "Text";
		}

		/// <summary>
		/// Gets the list of known lookup values from a field.
		/// </summary>
		/// <param name="field">A lookup field.</param>
		/// <returns>A string collection of contained values.</returns>
		public Collection<string> GetLookupValues(FieldObject field) {
			Collection<string> values = new Collection<string>();
			// Web is never null when reached, because the getter opens it first; a failed open
			// throws instead.
			if (this.Web != null) {
				SPList list = this.Web.Lists[new System.Guid(field.LookupList)];
				if (list != null) {
					SPQuery query = new SPQuery();
					// An empty SPQuery reads every item in the lookup list.
					foreach (SPListItem item in list.GetItems(query)) {
						// Only string values are kept; null and non-string values are skipped, and
						// duplicates are kept.
						string value = item[field.ShowField] as string;
						if (value != null) {
							values.Add(value);
						}
					}
				}
			}

			return values;
		}

		/// <summary>
		/// Gets the Views of a given list.
		/// </summary>
		/// <param name="listName">A string representing the qualified name of the list
		/// we are executing against.</param>
		/// <returns>Collection containing the names of the views for a given list.</returns>
		public Collection<ViewObject> GetViews(string listName) {
			Collection<ViewObject> collView = new Collection<ViewObject>();
			// Looked up by list title here, while GetFields looks lists up by GUID.
			SPList list = this.Web.Lists[listName];
			foreach (SPView view in list.Views) {
				collView.Add(new ViewObject(view.Title, view.ID.ToString()));
			}

			return collView;
		}

		#endregion
		#endregion

		#region IDispose members
		/// <summary>
		/// Calls the Dispose method of the internally used SPWeb and SPSite objects.
		/// </summary>
		public void Dispose() {
			if (this.web != null) {
				this.web.Dispose();
				this.site.Dispose();
				// Cleared so that Web reopens a fresh SPWeb if this object is used again after
				// Dispose.
				this.web = null;
			}
		}

		#endregion
	}
}
