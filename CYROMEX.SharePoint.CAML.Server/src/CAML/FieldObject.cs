namespace CYROMEX.SharePoint.CAML {
	using System;

	/// <summary>
	/// Describes a field of a list.
	/// </summary>
	public class FieldObject {
		#region constructor
		public FieldObject(string title, Guid id, string internalName, string typeAsString) {
			this.Title = title;
			this.Id = id;
			this.InternalName = internalName;
			this.TypeAsString = typeAsString;
		}
		#endregion

		#region public properties
		public string Title {
			get;
			private set;
		}

		public Guid Id {
			get;
			private set;
		}

		public string InternalName {
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the type name of the field; custom field types carry their base type.
		/// </summary>
		public string TypeAsString {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the ID of the list a lookup field looks up.
		/// </summary>
		public string LookupList {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the internal name of the field a lookup field shows.
		/// </summary>
		public string ShowField {
			get;
			set;
		}

		public string DefaultChoice {
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the choices of a choice field as &lt;CHOICES&gt;&lt;CHOICE&gt;…&lt;/CHOICES&gt;.
		/// </summary>
		public string ChoiceList {
			get;
			set;
		}
		#endregion
	}
}
