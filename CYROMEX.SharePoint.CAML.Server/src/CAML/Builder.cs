namespace CYROMEX.SharePoint.CAML {
	using System;
	using System.Globalization;
	using System.Xml;
	using CYROMEX.SharePoint.CAML.Enumerations;

	/// <summary>
	/// Builds the Where, OrderBy and QueryOptions elements of a CAML query.
	/// </summary>
	public class Builder {
		#region private variables
		private XmlDocument camlDocument;
		#endregion

		#region constructor
		/// <summary>
		/// Creates a builder whose Where, OrderBy and QueryOptions elements start empty.
		/// </summary>
		/// <param name="camlType">The element that holds the three.</param>
		public Builder(CamlTypes camlType) {
			this.camlDocument = new XmlDocument();
			XmlNode root = this.camlDocument.AppendChild(this.camlDocument.CreateElement(camlType.ToString()));
			this.WhereNode = root.AppendChild(this.camlDocument.CreateElement("Where"));
			this.OrderByNode = root.AppendChild(this.camlDocument.CreateElement("OrderBy"));
			this.QueryOptionsNode = root.AppendChild(this.camlDocument.CreateElement("QueryOptions"));
			this.IsQueryByFieldName = true;
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets a value indicating whether fields given by name are referred to by name
		/// (true) or by ID (false).
		/// </summary>
		public bool IsQueryByFieldName {
			get;
			set;
		}

		public XmlNode WhereNode {
			get;
			private set;
		}

		public XmlNode OrderByNode {
			get;
			private set;
		}

		public XmlNode QueryOptionsNode {
			get;
			private set;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Adds the first comparison to the Where element.
		/// </summary>
		public void AddWhereField(string fieldName, string value, string dataType, string comparison, ref bool fieldWritten) {
			fieldWritten = this.JoinWhere(this.CreateComparison(this.CreateFieldRef(fieldName), value, dataType, comparison), null);
		}

		public void AddWhereField(Guid fieldId, string value, string dataType, string comparison, ref bool fieldWritten) {
			fieldWritten = this.JoinWhere(this.CreateComparison(this.CreateFieldRef(fieldId), value, dataType, comparison), null);
		}

		/// <summary>
		/// Joins a comparison to what the Where element holds under the combiner (And, Or).
		/// </summary>
		public void AddWhereField(string fieldName, string value, string dataType, string comparison, string combiner, out bool fieldWritten) {
			fieldWritten = this.JoinWhere(this.CreateComparison(this.CreateFieldRef(fieldName), value, dataType, comparison), combiner);
		}

		public void AddWhereField(Guid fieldId, string value, string dataType, string comparison, string combiner, out bool fieldWritten) {
			fieldWritten = this.JoinWhere(this.CreateComparison(this.CreateFieldRef(fieldId), value, dataType, comparison), combiner);
		}

		/// <summary>
		/// Joins a calendar clause (DateRangesOverlap) over the event's start, end and recurrence
		/// to what the Where element holds.
		/// </summary>
		public void AddWhereField(string clause, OccurrenceTypes occurrence, string combiner, ref bool fieldWritten) {
			XmlElement overlap = this.camlDocument.CreateElement(clause);
			foreach (string fieldName in new string[] { "EventDate", "EndDate", "RecurrenceID" }) {
				XmlElement fieldRef = this.camlDocument.CreateElement("FieldRef");
				fieldRef.SetAttribute("Name", fieldName);
				overlap.AppendChild(fieldRef);
			}

			XmlElement value = this.camlDocument.CreateElement("Value");
			value.SetAttribute("Type", "DateTime");
			string[] periods = { "Today", "Week", "Month", "Year" };
			value.AppendChild(this.camlDocument.CreateElement(periods[(int)occurrence]));
			overlap.AppendChild(value);
			fieldWritten = this.JoinWhere(overlap, combiner);
		}

		public void AddOrderByField(string fieldName, bool ascending) {
			this.AddOrderByField(this.CreateFieldRef(fieldName), ascending);
		}

		public void AddOrderByField(Guid fieldId, bool ascending) {
			this.AddOrderByField(this.CreateFieldRef(fieldId), ascending);
		}

		/// <summary>
		/// Sets a query option; a ViewAttributes option is written as Scope='Recursive'.
		/// </summary>
		public void AddQueryOptionField(string optionName, string value) {
			XmlElement option = this.SetQueryOptionField(optionName);
			if (optionName == "ViewAttributes") {
				option.SetAttribute("Scope", "Recursive");
			} else {
				option.InnerText = value;
			}
		}

		public void AddQueryOptionField(string optionName, bool value) {
			this.AddQueryOptionField(optionName, value.ToString());
		}

		public void AddQueryOptionField(string optionName, DateTime value) {
			this.AddQueryOptionField(optionName, value.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
		}

		public void RemoveQueryOptionField(string optionName) {
			XmlNode option = this.QueryOptionsNode.SelectSingleNode(optionName);
			if (option != null) {
				this.QueryOptionsNode.RemoveChild(option);
			}
		}
		#endregion

		#region private methods
		private XmlElement CreateFieldRef(string fieldName) {
			XmlElement fieldRef = this.camlDocument.CreateElement("FieldRef");
			fieldRef.SetAttribute(this.IsQueryByFieldName ? "Name" : "ID", fieldName);
			return fieldRef;
		}

		private XmlElement CreateFieldRef(Guid fieldId) {
			XmlElement fieldRef = this.camlDocument.CreateElement("FieldRef");
			fieldRef.SetAttribute("ID", fieldId.ToString());
			return fieldRef;
		}

		/// <summary>
		/// Creates the comparison; a DateTime value is taken as CAML markup (&lt;Today /&gt;) or
		/// as a date, which is written in ISO 8601.
		/// </summary>
		private XmlElement CreateComparison(XmlElement fieldRef, string value, string dataType, string comparison) {
			XmlElement comparisonElement = this.camlDocument.CreateElement(comparison);
			XmlElement valueElement = this.camlDocument.CreateElement("Value");
			valueElement.SetAttribute("Type", dataType);
			DateTime date;
			if (dataType == "DateTime" && value != null && value.TrimStart().StartsWith("<")) {
				valueElement.InnerXml = value;
			} else if (dataType == "DateTime" && DateTime.TryParse(value, out date)) {
				valueElement.InnerText = date.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
			} else {
				valueElement.InnerText = value;
			}

			comparisonElement.AppendChild(fieldRef);
			comparisonElement.AppendChild(valueElement);
			return comparisonElement;
		}

		/// <summary>
		/// Puts the clause into the Where element, or joins it to what the Where holds under the
		/// combiner, with what was there on the left.
		/// </summary>
		private bool JoinWhere(XmlElement clause, string combiner) {
			if (this.WhereNode.HasChildNodes) {
				XmlElement join = this.camlDocument.CreateElement(combiner ?? "And");
				join.AppendChild(this.WhereNode.FirstChild);
				join.AppendChild(clause);
				clause = join;
			}

			this.WhereNode.AppendChild(clause);
			return true;
		}

		private void AddOrderByField(XmlElement fieldRef, bool ascending) {
			if (!ascending) {
				fieldRef.SetAttribute("Ascending", "FALSE");
			}

			this.OrderByNode.AppendChild(fieldRef);
		}

		private XmlElement SetQueryOptionField(string optionName) {
			this.RemoveQueryOptionField(optionName);
			return (XmlElement)this.QueryOptionsNode.AppendChild(this.camlDocument.CreateElement(optionName));
		}
		#endregion
	}
}
