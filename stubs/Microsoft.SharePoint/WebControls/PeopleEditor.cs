// Stand-in for SharePoint (not the real product): a people picker. The names typed into its box,
// separated by ';', are resolved against the site's users by login (with or without the domain)
// or display name.
namespace Microsoft.SharePoint.WebControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web.UI.WebControls;

    public class PeopleEditor : CompositeControl
    {
        private TextBox accountsBox;
        private ArrayList entities;

        /// <summary>
        /// Gets the entities typed into the box, and those added to this list.
        /// </summary>
        public ArrayList Entities
        {
            get
            {
                if (this.entities == null)
                {
                    this.EnsureChildControls();
                    this.entities = new ArrayList();
                    foreach (string name in this.accountsBox.Text.Split(';'))
                    {
                        if (name.Trim().Length > 0)
                        {
                            this.entities.Add(this.Resolve(name.Trim()));
                        }
                    }
                }

                return this.entities;
            }
        }

        public ArrayList ResolvedEntities
        {
            get
            {
                ArrayList resolved = new ArrayList();
                foreach (PickerEntity entity in this.Entities)
                {
                    if (entity.IsResolved)
                    {
                        resolved.Add(entity);
                    }
                }

                return resolved;
            }
        }

        protected override void CreateChildControls()
        {
            this.accountsBox = new TextBox { ID = "Accounts" };
            this.Controls.Add(this.accountsBox);
        }

        /// <summary>
        /// Shows the last of the entities in the box, as a picker that takes one person does.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (this.entities != null)
            {
                this.accountsBox.Text = this.entities.Count == 0 ? string.Empty : ((PickerEntity)this.entities[this.entities.Count - 1]).DisplayText;
            }
        }

        private PickerEntity Resolve(string name)
        {
            PickerEntity entity = new PickerEntity { DisplayText = name, Editor = this };
            foreach (KeyValuePair<string, string> user in SPControl.GetContextWeb(this.Context).Users)
            {
                string account = user.Key.Substring(user.Key.IndexOf('\\') + 1);
                if (user.Key.Equals(name, StringComparison.OrdinalIgnoreCase) || account.Equals(name, StringComparison.OrdinalIgnoreCase) || user.Value.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    entity.DisplayText = user.Value;
                    entity.IsResolved = true;
                }
            }

            return entity;
        }
    }
}
