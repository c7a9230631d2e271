/*
 * Offers two sort-field drop-downs for the list named by the List query string and turns the
 * choices into a CAML OrderBy element. On the first request, OnLoad resolves the list and fills
 * both drop-downs with its sortable, shown fields. Each item value encodes the field as
 * "InternalName|Guid". OrderByFields splits these values, and then builds OrderBy through the CAML
 * Builder from the selections and the descending radio buttons, keyed by name or by id according
 * to IsQueryByFieldName. It returns null when nothing is sorted.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using CYROMEX.SharePoint.CAML;
using CYROMEX.SharePoint.CAML.Enumerations;

namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public partial class CYROMEXCamlSortControl : UserControl
    {
        /// <summary>
        /// These fields are resolved again on each request; FillControls reads spFields.
        /// </summary>
        SPSite spServer;
        SPWeb spWeb;
        SPList spList;
        SPFieldCollection spFields;
        protected override void OnLoad(EventArgs e)
        {
            string[] query = Request.QueryString.GetValues("List");

            spServer = SPControl.GetContextSite(Context);
            spWeb = SPControl.GetContextWeb(Context);
            spList = spWeb.Lists.GetList(new Guid(query[0]), true);
            spFields = spList.Fields;
            // The items are filled on the first request only, and view state carries the items and
            // the selection across postbacks. Queries are keyed by field name by default.
            if (!IsPostBack)
            {
                ViewState["IsQueryByFieldName"] = true;
                FillControls();
            }
            // The handlers are attached on every request, and each passes its own number so that
            // one script function can tell the two lists apart.
            OrderByDropDown1.Attributes.Add("onChange", "javascript:OrderByDropDown_change('1');");
            OrderByDropDown2.Attributes.Add("onChange", "javascript:OrderByDropDown_change('2');");
            base.OnLoad(e);
        }

        /// <summary>
        /// Only the first drop-down decides this: when it is "None", the control counts as unsorted
        /// even if the second has a field.
        /// </summary>
        public bool IsSorted
        {
            get
            {
                if (OrderByDropDown1.Text == "None")
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Each drop-down starts with a "None" entry. A field titled "Title" with internal name
        /// Title gets the value "Title|" followed by its GUID, which OrderByFields splits on '|'.
        /// </summary>
        void FillControls()
        {
            OrderByDropDown1.Items.Clear();
            OrderByDropDown1.Items.Add(new ListItem("None", "None"));
            OrderByDropDown2.Items.Clear();
            OrderByDropDown2.Items.Add(new ListItem("None", "None"));
            foreach (SPField field in spFields)
            {
                if (IsSortable(field))
                {
                    OrderByDropDown1.Items.Add(new ListItem(field.Title, field.InternalName + "|" + field.Id.ToString()));
                    OrderByDropDown2.Items.Add(new ListItem(field.Title, field.InternalName + "|" + field.Id.ToString()));
                }
            }
        }

        /// <summary>
        /// A field is hidden if any one check fails. The checks are: the link-title variants,
        /// hidden fields, the attachments field when the list has attachments turned off, fields
        /// not shown in list settings or view forms, and the two document-conversion fields unless
        /// conversions are enabled and at least one converter exists.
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

        /// <summary>
        /// A field qualifies only when it is both sortable and shown.
        /// </summary>
        protected bool IsSortable(SPField field)
        {
            if (field.Sortable == false || !ShowField(field))
                return false;

            return true;
        }

        /// <summary>
        /// The stored bool reads back through ToString as "True" or "False". When the key is
        /// missing the default is true, but a stored value that does not parse as a bool yields
        /// false.
        /// </summary>
        public bool IsQueryByFieldName
        {
            get
            {
                bool isQueryByFieldName = true;
                if (this.ViewState["IsQueryByFieldName"] != null)
                    bool.TryParse(this.ViewState["IsQueryByFieldName"].ToString(), out isQueryByFieldName);

                return isQueryByFieldName;
            }
            set
            {
                this.ViewState["IsQueryByFieldName"] = value;
            }
        }

        /// <summary>
        /// A checked descending button passes false as the ascending flag, and otherwise true is
        /// passed.
        /// </summary>
        public string OrderByFields
        {
            get
            {
                Builder camlBuilder = new Builder(CamlTypes.View);

                camlBuilder.IsQueryByFieldName = IsQueryByFieldName;

                if (OrderByDropDown1.SelectedItem.Text != "None")
                {
                    if (!string.IsNullOrEmpty(OrderByDropDown1.SelectedValue))
                    {
                        // Index 0 holds the internal name and index 1 holds the field GUID.
                        string[] fieldNameid = OrderByDropDown1.SelectedValue.Split('|');

                        if (IsQueryByFieldName)
                        {
                            if (this.OrderByDescending1.Checked)
                                camlBuilder.AddOrderByField(fieldNameid[0], false);
                            else
                                camlBuilder.AddOrderByField(fieldNameid[0], true);
                        }
                        else
                        {
                            Guid idGuid = new Guid(fieldNameid[1]);
                            if (this.OrderByDescending1.Checked)
                                camlBuilder.AddOrderByField(idGuid, false);
                            else
                                camlBuilder.AddOrderByField(idGuid, true);
                        }
                    }
                }

                if (OrderByDropDown2.SelectedItem.Text != "None")
                {
                    string[] fieldNameid = OrderByDropDown2.SelectedValue.Split('|');

                    // i selects the name part (0) or the id part (1) of the split value.
                    int i = 0;
                    if (!IsQueryByFieldName)
                        i = 1;

                    if (this.OrderByDescending2.Checked)
                        camlBuilder.AddOrderByField(fieldNameid[i], false);
                    else
                        camlBuilder.AddOrderByField(fieldNameid[i], true);
                }

                // null is returned when neither drop-down added a FieldRef, so the caller can
                // leave OrderBy out entirely.
                if (camlBuilder.OrderByNode == null || camlBuilder.OrderByNode.InnerXml.Length == 0)
                {
                    return null;
                }

                return camlBuilder.OrderByNode.OuterXml;
            }
        }
    }
}
