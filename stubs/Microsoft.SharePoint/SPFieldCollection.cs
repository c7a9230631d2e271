// Stand-in for SharePoint (not the real product): the fields of a list.
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class SPFieldCollection : IEnumerable
    {
        private List<SPField> fields = new List<SPField>();

        /// <summary>
        /// Gets the field with the given internal name, or null.
        /// </summary>
        public SPField GetFieldByInternalName(string internalName)
        {
            return this.fields.Find(f => f.InternalName == internalName);
        }

        public IEnumerator GetEnumerator()
        {
            return this.fields.GetEnumerator();
        }

        internal void Add(SPField field)
        {
            this.fields.Add(field);
        }

        internal SPField Find(Guid id)
        {
            return this.fields.Find(f => f.Id == id);
        }

        /// <summary>
        /// The internal name of the field with the given internal name or title; the name itself when
        /// no field has it.
        /// </summary>
        internal string GetInternalName(string name)
        {
            SPField field = this.GetFieldByInternalName(name) ?? this.fields.Find(f => f.Title == name);
            return field == null ? name : field.InternalName;
        }
    }
}
