/*
 * Builds a checkbox table of the list's fields and reports the ticked ones as a CAML ViewFields
 * element. OnLoad resolves the list from the List query string and rebuilds the rows on every
 * request, so the checkboxes exist again when ASP.NET applies posted values. Every checkbox ID is
 * "checkboxViewFields_" plus the field's internal name. ViewFields walks the control tree for
 * checked boxes with that prefix and recovers each name from the ID. AddField uses ViewFields and
 * puts one more FieldRef first.
 */
using System;
using System.Collections;
using System.Web;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public partial class CYROMEXCamlViewFieldsControl : UserControl
    {
        SPSite spServer;
        SPWeb spWeb;
        SPList spList;
        SPFieldCollection spFields;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string[] query = Request.QueryString.GetValues("List");

            spServer = SPControl.GetContextSite(Context);
            spWeb = SPControl.GetContextWeb(Context);
            spList = spWeb.Lists.GetList(new Guid(query[0]), true);
            spFields = spList.Fields;
            // Dynamically added rows are not persisted between requests, so they are recreated
            // every time. Because the IDs come from the internal names, they match across
            // requests.
            FillControls();
            if (!Page.IsPostBack)
            {
                ViewState["IsQueryByFieldName"] = true;
            }
        }

        void FillControls()
        {
            int n = 0;
            int sCounter = 0;
            foreach (SPField field in spFields)
            {
                if (field.Required)
                {
                    sCounter++;
                }
                else
                {
                    if (ShowField(field))
                    {
                        n++;
                    }
                }
            }

            // The table is looked up by ID and cast to HtmlTable; every row is appended to it.
            HtmlTable table = (HtmlTable)FindControl("viewFieldsTable");

            foreach (SPField field in spFields)
            {
                // Required fields get a row even when ShowField would hide them.
                if (field.Required || ShowField(field))
                {
                    HtmlTableRow row = new HtmlTableRow();
                    table.Rows.Add(row);

                    // cell for checkbox
                    HtmlTableCell cell = new HtmlTableCell();
                    cell.Attributes.Add("class", "ms-authoringcontrols");
                    row.Cells.Add(cell);
                    CheckBox cb = new CheckBox();
                    // The internal name is embedded in the ID, and FindViewFields strips the
                    // prefix to recover it.
                    cb.ID = "checkboxViewFields_" + field.InternalName;
                    cell.Controls.Add(cb);

                    // cell for field title
                    HtmlTableCell cell1 = new HtmlTableCell();
                    cell1.Attributes.Add("class", "ms-authoringcontrols");
                    cell1.InnerText = field.Title;
                    row.Cells.Add(cell1);

                    // cell for field internal name
                    HtmlTableCell cell2 = new HtmlTableCell();
                    cell2.Attributes.Add("class", "ms-authoringcontrols");
                    cell2.InnerText = field.InternalName;
                    row.Cells.Add(cell2);

                    // cell for hidden control to keep field id
                    HtmlTableCell cell3 = new HtmlTableCell();
                    cell3.Attributes.Add("class", "ms-authoringcontrols");
                    HtmlInputHidden hid = new HtmlInputHidden();
                    // The hidden input holds the field GUID as text; ViewFields does not read it.
                    hid.ID = "hiddenViewFields_" + field.InternalName;
                    hid.Value = field.Id.ToString();
                    cell3.Controls.Add(hid);
                    row.Cells.Add(cell3);
                }
            }
        }

        /// <summary>
        /// The filter checks are the same as those the sort control applies to its fields.
        /// </summary>
        protected bool ShowField(SPField field)
        {
            if ((field.InternalName) == "LinkTitleNoMenu" || (field.InternalName) == "LinkTitle")
            { return false; }
            if (field.Hidden)
            { return false; }
            if (!spList.EnableAttachments && (SPFieldType.Attachments == field.Type))
            { return false; }
            if (field.ShowInListSettings == false)
            { return false; }
            if (field.ShowInViewForms == false)
            { return false; }
            if ((field.Id == SPBuiltInFieldId.ParentLeafName) || (field.Id == SPBuiltInFieldId.ParentVersionString))
                if (false == spServer.WebApplication.DocumentConversionsEnabled || 0 == spServer.WebApplication.DocumentConverters.Count)
                { return false; }

            return true;
        }

        public string ViewFields
        {
            get
            {
                string viewFields = string.Empty;
                ArrayList tempArray = new ArrayList();
                // The search starts at this control's direct children and recurses through
                // FindViewFields.
                foreach (Control control in this.Controls)
                {
                    FindViewFields(control, ref tempArray);
                }

                if (tempArray.Count > 0)
                {
                    StringBuilder sb = new StringBuilder("<ViewFields>");
                    for (int i = 0; i < tempArray.Count; i++)
                    {
                        // Names appear in control-tree order, which is field order. For example,
                        // ticking Title and Created gives "<ViewFields><FieldRef Name='Title'
                        // /><FieldRef Name='Created' /></ViewFields>".
                        sb.Append("<FieldRef Name='" + tempArray[i].ToString() + "' />");
                    }
                    sb.Append("</ViewFields>");
                    viewFields = sb.ToString();
                }

                // The result is the empty string when no box is ticked.
                return viewFields;
            }
        }

        /// <summary>
        /// 12 is the length of "&lt;ViewFields&gt;", so the new FieldRef goes in as the first
        /// child, unless the same FieldRef is already there. With nothing ticked, ViewFields is
        /// empty and Insert at 12 throws.
        /// </summary>
        public string AddField(string fieldName)
        {
            string fields = ViewFields;
            // The duplicate check is an exact text match on the same FieldRef markup that
            // ViewFields emits.
            if (!fields.Contains("<FieldRef Name='" + fieldName + "' />"))
            {
                fields = fields.Insert(12, "<FieldRef Name='" + fieldName + "' />");
            }

            return fields;
        }

        private void FindViewFields(Control parentControl, ref ArrayList fieldList)
        {
            if (parentControl != null)
            {
                foreach (Control control in parentControl.Controls)
                {

                    // A matching checkbox is handled here and never searched for children; any
                    // other control is descended into only if it has children.
                    if (control is CheckBox && control.ID.Contains("checkboxViewFields_"))
                    {
                        CheckBox check = (CheckBox)control;
                        if (check.Checked)
                        {
                            // 19 is the length of "checkboxViewFields_", so
                            // "checkboxViewFields_Title" yields "Title".
                            string fieldValue = check.ID.Substring(check.ID.IndexOf("checkboxViewFields_") + 19);
                            fieldList.Add(fieldValue);
                        }
                    }
                    else if (control.HasControls())
                    {
                        FindViewFields(control, ref fieldList);
                    }
                }
            }
        }
    }
}
