// Stand-in for SharePoint (not the real product): the items a query gave, as a DataTable or as
// rowset XML, with the query's view fields as columns when it has some.
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Xml;

    public class SPListItemCollection : IEnumerable
    {
        private SPList list;
        private string viewFields;

        internal SPListItemCollection(SPList list, string viewFields)
        {
            this.list = list;
            this.viewFields = viewFields;
            this.Items = new List<SPListItem>();
        }

        internal List<SPListItem> Items { get; private set; }

        public int Count
        {
            get { return this.Items.Count; }
        }

        /// <summary>
        /// Gives a new item of the list; Update adds it.
        /// </summary>
        public SPListItem Add()
        {
            return new SPListItem(this.list);
        }

        /// <summary>
        /// Always returns a table, empty when there are no items, where SharePoint's GetDataTable
        /// returns null for an empty collection.
        /// </summary>
        public DataTable GetDataTable()
        {
            DataTable table = new DataTable();
            foreach (string column in this.GetColumns())
            {
                table.Columns.Add(column);
            }

            foreach (SPListItem item in this.Items)
            {
                DataRow row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    row[column] = (object)item.GetValue(column.ColumnName) ?? DBNull.Value;
                }

                table.Rows.Add(row);
            }

            return table;
        }

        public string Xml
        {
            get
            {
                StringWriter text = new StringWriter();
                XmlTextWriter writer = new XmlTextWriter(text);
                writer.WriteStartElement("rs", "data", "urn:schemas-microsoft-com:rowset");
                writer.WriteAttributeString("ItemCount", this.Items.Count.ToString());
                foreach (SPListItem item in this.Items)
                {
                    writer.WriteStartElement("z", "row", "#RowsetSchema");
                    foreach (string column in this.GetColumns())
                    {
                        string value = item.GetValue(column);
                        if (value != null)
                        {
                            writer.WriteAttributeString("ows_" + column, value);
                        }
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                return text.ToString();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }

        /// <summary>
        /// The view fields' names, or else ID and the names of the list's visible fields.
        /// </summary>
        private List<string> GetColumns()
        {
            List<string> columns = new List<string>();
            if (!string.IsNullOrEmpty(this.viewFields))
            {
                XmlDocument fields = new XmlDocument();
                fields.LoadXml("<ViewFields>" + this.viewFields + "</ViewFields>");
                foreach (XmlElement fieldRef in fields.SelectNodes("//FieldRef"))
                {
                    SPField field = fieldRef.HasAttribute("ID") ? this.list.Fields.Find(new Guid(fieldRef.GetAttribute("ID"))) : null;
                    columns.Add(field != null ? field.InternalName : fieldRef.GetAttribute("Name"));
                }

                return columns;
            }

            columns.Add("ID");
            foreach (SPField field in this.list.Fields)
            {
                if (!field.Hidden && field.InternalName != "ID")
                {
                    columns.Add(field.InternalName);
                }
            }

            return columns;
        }
    }
}
