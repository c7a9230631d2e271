// Stand-in for SharePoint (not the real product): a field of a list, read from a Field element
// as SharePoint's list schemas write it. A type name that SPFieldType does not hold is a custom
// field type: its Type is Invalid and its class is that of the BaseType attribute.
namespace Microsoft.SharePoint
{
    using System;
    using System.Xml;

    public class SPField
    {
        public string Title { get; private set; }

        public Guid Id { get; private set; }

        public string InternalName { get; private set; }

        public string TypeAsString { get; private set; }

        public SPFieldType Type { get; private set; }

        public string DefaultValue { get; private set; }

        public bool Hidden { get; private set; }

        public bool Required { get; private set; }

        public bool Sortable { get; private set; }

        public bool Filterable { get; private set; }

        public bool FilterableNoRecurrence { get; private set; }

        public bool ShowInListSettings { get; private set; }

        public bool? ShowInViewForms { get; private set; }

        internal static SPField Create(XmlElement data)
        {
            string typeName = data.GetAttribute("Type");
            SPFieldType type;
            if (typeName == "LookupMulti" || typeName == "UserMulti")
            {
                type = typeName == "LookupMulti" ? SPFieldType.Lookup : SPFieldType.User;
            }
            else if (!Enum.TryParse(typeName, out type) || type == SPFieldType.Invalid)
            {
                type = SPFieldType.Invalid;
            }

            SPField field;
            switch (type == SPFieldType.Invalid ? data.GetAttribute("BaseType") : type.ToString())
            {
                case "Text": field = new SPFieldText(); break;
                case "Note": field = new SPFieldMultiLineText(); break;
                case "Choice": field = new SPFieldChoice(data); break;
                case "MultiChoice": field = new SPFieldMultiChoice(data); break;
                case "Lookup": field = new SPFieldLookup(data); break;
                case "User": field = new SPFieldUser(data); break;
                case "Boolean": field = new SPFieldBoolean(); break;
                case "Number": field = new SPFieldNumber(); break;
                case "DateTime": field = new SPFieldDateTime(); break;
                case "Computed": field = new SPFieldComputed(); break;
                // Types with no case here, such as Currency, URL or Calculated, become a plain
                // SPField, where SharePoint gives SPFieldCurrency, SPFieldUrl or
                // SPFieldCalculated.
                default: field = new SPField(); break;
            }

            field.Id = StandInData.GetId(data);
            field.InternalName = data.GetAttribute("Name");
            field.Title = data.HasAttribute("DisplayName") ? data.GetAttribute("DisplayName") : field.InternalName;
            field.TypeAsString = typeName;
            field.Type = type;
            XmlNode defaultValue = data.SelectSingleNode("*[local-name()='Default']");
            field.DefaultValue = defaultValue == null ? null : defaultValue.InnerText;
            field.Hidden = StandInData.IsTrue(data, "Hidden", false);
            field.Required = StandInData.IsTrue(data, "Required", false);
            field.Sortable = StandInData.IsTrue(data, "Sortable", true);
            field.Filterable = StandInData.IsTrue(data, "Filterable", true);
            field.FilterableNoRecurrence = StandInData.IsTrue(data, "FilterableNoRecurrence", false);
            field.ShowInListSettings = StandInData.IsTrue(data, "ShowInListSettings", true);
            field.ShowInViewForms = StandInData.IsTrue(data, "ShowInViewForms", true);
            return field;
        }
    }
}
