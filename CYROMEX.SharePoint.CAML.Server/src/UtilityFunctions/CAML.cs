namespace CYROMEX.UtilityFunctions {
	using System;
	using System.Globalization;
	using System.Xml;

	/// <summary>
	/// Helpers for .caml files and CAML values.
	/// </summary>
	public static class CAML {
		#region public methods
		/// <summary>
		/// Loads a .caml file and reads its connection info from the first comment, one
		/// Key=Value pair to a line (ConnectionType, Url, IsCustomCredentials, UserName,
		/// Password, Domain, ListName, ListGuid).
		/// </summary>
		/// <returns>The query document.</returns>
		public static XmlDocument OpenCAMLFile(string path, ref string connectionType, ref string url, ref bool isCustomCredentials,
			ref string userName, ref string password, ref string domain, ref string listName, ref string listGuid) {
			XmlDocument camlDocument = new XmlDocument();
			camlDocument.XmlResolver = null;
			camlDocument.Load(path);

			XmlNode comment = camlDocument.SelectSingleNode("//comment()");
			if (comment != null) {
				foreach (string line in comment.Value.Split('\n')) {
					int separator = line.IndexOf('=');
					if (separator < 0) {
						continue;
					}

					string value = line.Substring(separator + 1).Trim();
					switch (line.Substring(0, separator).Trim()) {
						case "ConnectionType": connectionType = value; break;
						case "Url": url = value; break;
						case "IsCustomCredentials": isCustomCredentials = Convert.ToBoolean(value); break;
						case "UserName": userName = value; break;
						case "Password": password = value; break;
						case "Domain": domain = value; break;
						case "ListName": listName = value; break;
						case "ListGuid": listGuid = value; break;
					}
				}
			}

			return camlDocument;
		}

		/// <summary>
		/// Reads an ISO 8601 date (yyyy-MM-ddTHH:mm:ssZ, with or without the Z, or yyyy-MM-dd).
		/// </summary>
		/// <returns>The date, or null when the text is not an ISO 8601 date.</returns>
		public static DateTime? CreateDateFromISO8601DateTime(string isoDateTime) {
			DateTime date;
			string[] formats = { "yyyy-MM-dd'T'HH:mm:ss'Z'", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd" };
			if (DateTime.TryParseExact(isoDateTime, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
				return date;
			}

			return null;
		}
		#endregion
	}
}
