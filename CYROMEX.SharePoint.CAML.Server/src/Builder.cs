namespace CYROMEX.SharePoint.CAML.Server {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Xml;

	/// <summary>
	/// Finds and fills the [Name] parameter placeholders of a query document.
	/// </summary>
	public class Builder {
		#region private variables
		private XmlDocument camlDocument;
		#endregion

		#region constructor
		public Builder(XmlDocument camlDocument) {
			this.camlDocument = camlDocument;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Gets one parameter, with an empty value, for each Value element whose text is a
		/// [Name] placeholder.
		/// </summary>
		public List<CamlParameter> GetEmptyParameterStructure() {
			List<CamlParameter> parameters = new List<CamlParameter>();
			foreach (XmlNode valueNode in this.GetPlaceholderNodes()) {
				parameters.Add(new CamlParameter { ParameterName = valueNode.InnerText, ParameterValue = string.Empty });
			}

			return parameters;
		}

		/// <summary>
		/// Fills the placeholders that stand in a DateTime value with the current date and time,
		/// in the document and in the list.
		/// </summary>
		public void ReplaceDateTimeParameterValues(ref List<CamlParameter> parameters) {
			string now = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
			foreach (XmlElement valueNode in this.GetPlaceholderNodes()) {
				if (valueNode.GetAttribute("Type") == "DateTime") {
					CamlParameter parameter = parameters.Find(p => p.ParameterName == valueNode.InnerText && string.IsNullOrEmpty(p.ParameterValue));
					if (parameter != null) {
						parameter.ParameterValue = now;
					}

					valueNode.InnerText = now;
				}
			}
		}
		#endregion

		#region private methods
		private List<XmlNode> GetPlaceholderNodes() {
			List<XmlNode> nodes = new List<XmlNode>();
			foreach (XmlNode valueNode in this.camlDocument.SelectNodes("//Value")) {
				string text = valueNode.InnerText;
				if (text.Length > 2 && text.StartsWith("[") && text.EndsWith("]")) {
					nodes.Add(valueNode);
				}
			}

			return nodes;
		}
		#endregion
	}
}
