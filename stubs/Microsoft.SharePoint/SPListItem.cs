// Stand-in for SharePoint (not the real product): an item of a list, its values kept by the
// fields' internal names.
namespace Microsoft.SharePoint
{
    using System.Collections.Generic;

    public class SPListItem
    {
        private SPList list;
        private Dictionary<string, string> values = new Dictionary<string, string>();

        internal SPListItem(SPList list)
        {
            this.list = list;
        }

        /// <summary>
        /// Gets or sets a value by the field's internal name or title.
        /// </summary>
        public object this[string fieldName]
        {
            get { return this.GetValue(fieldName); }
            set { this.values[this.list.Fields.GetInternalName(fieldName)] = value == null ? null : value.ToString(); }
        }

        /// <summary>
        /// Adds a new item to its list, with the next ID.
        /// </summary>
        public void Update()
        {
            if (!this.values.ContainsKey("ID"))
            {
                this.values["ID"] = (this.list.Items.Count + 1).ToString();
                this.list.Items.Items.Add(this);
            }
        }

        internal string GetValue(string fieldName)
        {
            string value;
            this.values.TryGetValue(this.list.Fields.GetInternalName(fieldName), out value);
            return value;
        }
    }
}
