/*
 * Lets a user build one condition of a CAML Where clause: a column of the list named by the "List"
 * query-string value, a comparison operator, a value, and an And/Or link to the condition before
 * it. OnLoad binds the current site, web, list and fields on every request, but fills the column
 * and operator drop-downs only on the first load. Choosing a column, or restoring one through
 * SetValue or SetDateValue, runs EnableValueControl, which shows the one value editor that fits
 * the column's type. GetValue later reads that same editor by switching on the same type names,
 * which FieldDataType derives from the selected item's "InternalName|Id" value. A hosting page can
 * hide the combiner and delete link with ShowCombiner, and can listen to ColumnPanelDeleted to
 * remove the row.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint;

using CYROMEX.SharePoint.CAML;
using CYROMEX.SharePoint.CAML.Enumerations;

namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public partial class CYROMEXCamlWhereWhenControl : UserControl
    {
        protected RadioButton radioAnd;
        protected RadioButton radioOr;
        protected LinkButton DeleteColumnLinkButton;
        protected DropDownList whereField;
        protected DropDownList operatorDropDownList;
        protected TextBox valueTextBox;
        protected DropDownList valueDropDown;
        protected CheckBox valueCheckBox;
        protected CYROMEXCamlWhereDateControl valueDateControl;
        protected PeopleEditor valuePeoplePicker;
        /// <summary>
        /// Holds the user entity passed to the six-argument SetValue, which the five-argument
        /// overload then adds to the people picker for User columns; GetValue also overwrites it
        /// with the entity it reads.
        /// </summary>
        protected PickerEntity selectedPickerEntity;

        /// <summary>
        /// These four are set in OnLoad on every request, so FieldDataType, ShowField and
        /// EnableValueControl rely on OnLoad having run first.
        /// </summary>
        SPSite spServer;
        SPWeb spWeb;
        SPList spList;
        SPFieldCollection spFields;
        bool showCombiner;

        /// <summary>
        /// False only when every editor is empty: no text, no drop-down selection and no resolved
        /// user, with neither the check box nor the date control shown. A visible check box or date
        /// control counts as a value even when unchecked or blank.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (this.valueTextBox.Text.Length == 0
                    && this.valueDropDown.SelectedIndex == -1
                    && this.valuePeoplePicker.ResolvedEntities.Count == 0
                    && !this.valueCheckBox.Visible && !this.valueDateControl.Visible)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public string SelectedWhereField
        {
            get
            {
                return this.whereField.SelectedValue;
            }
        }

        public string WhereFields
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns only the first resolved entity, even when several are entered, or null when none
        /// is resolved.
        /// </summary>
        public PickerEntity SelectedUser
        {
            get
            {
                if (this.valuePeoplePicker.ResolvedEntities.Count > 0)
                    return (PickerEntity)this.valuePeoplePicker.ResolvedEntities[0];
                else
                    return null;
            }
        }

        /// <summary>
        /// The setter shows or hides the And/Or radio buttons and the delete link together, so a
        /// row without a combiner has no delete link either.
        /// </summary>
        public bool ShowCombiner
        {
            get
            {
                return this.showCombiner;
            }
            set
            {
                this.showCombiner = value;
                this.radioAnd.Visible = value;
                this.radioOr.Visible = value;
                DeleteColumnLinkButton.Visible = value;
            }
        }

        /// <summary>
        /// Takes the internal name before the "|" of the selected value and returns SharePoint's
        /// type name for that field. Example: "Status|&lt;id&gt;" gives "Status", and a choice
        /// column returns "Choice". When the field is not found or its type is Invalid, it falls
        /// back to GetBaseTypeFromCustomField, which defaults to "Text".
        /// </summary>
        public string FieldDataType
        {
            get
            {
                string result = "Text";
                string fieldvalue = this.whereField.SelectedValue;
                string[] splittedfieldvalue = fieldvalue.Split('|');
                SPField spField = spFields.GetFieldByInternalName(splittedfieldvalue[0]);
                if (spField != null && spField.Type != SPFieldType.Invalid) // straight field
                {
                    result = spField.TypeAsString;
                }
                else
                {
                    result = GetBaseTypeFromCustomField(spField);
                }
                return result;
            }
        }

        /// <summary>
        /// Null when no column is selected; otherwise the part before the "|" that FillControls
        /// wrote.
        /// </summary>
        public string InternalName
        {
            get
            {
                if (string.IsNullOrEmpty(this.whereField.SelectedValue))
                {
                    return null;
                }
                string fieldvalue = this.whereField.SelectedValue;
                string[] splittedfieldvalue = fieldvalue.Split('|');
                return splittedfieldvalue[0];
            }
        }

        public bool AndSelected
        {
            get
            {
                return radioAnd.Checked;
            }
        }

        /// <summary>
        /// The part after the "|" is the field Id written by FillControls. The split relies on the
        /// internal name holding no "|". Returns Guid.Empty when no column is selected.
        /// </summary>
        public Guid FieldID
        {
            get
            {
                if (string.IsNullOrEmpty(this.whereField.SelectedValue))
                {
                    return Guid.Empty;
                }
                string fieldvalue = this.whereField.SelectedValue;
                string[] splittedfieldvalue = fieldvalue.Split('|');
                return new Guid(splittedfieldvalue[1]);
            }
        }

        public string FieldValue
        {
            get
            {
                return GetValue();
            }
        }

        /// <summary>
        /// Values are the CAML comparison element names added in FillControls, such as "Geq".
        /// Setting a value that is not among the items makes ASP.NET throw.
        /// </summary>
        public string Operator
        {
            get
            {
                return operatorDropDownList.SelectedValue;
            }
            set
            {
                operatorDropDownList.SelectedValue = value;
            }
        }

        /// <summary>
        /// "And" or "Or", or null when neither radio button is checked.
        /// </summary>
        public string Combiner
        {
            get
            {
                string result = null;
                if (radioAnd.Checked)
                {
                    result = "And";
                }
                else if (radioOr.Checked)
                {
                    result = "Or";
                }
                return result;
            }
        }

        #region CYROMEXWhereDateControl
        /// <summary>
        /// These pass the date control's state through, so a host can store it and later hand it
        /// back to SetDateValue.
        /// </summary>
        public DateTime? CYROMEXWhereDateControl_FixedDate
        {
            get { return this.valueDateControl.FixedDate; }
        }

        public string CYROMEXWhereDateControl_PeriodSign
        {
            get { return this.valueDateControl.PeriodSign; }
        }

        public string CYROMEXWhereDateControl_PeriodType
        {
            get { return this.valueDateControl.PeriodType; }
        }

        public int? CYROMEXWhereDateControl_NumberOfPeriods
        {
            get { return this.valueDateControl.NumberOfPeriods; }
        }

        public bool CYROMEXWhereDateControl_FixedDateRadioChecked
        {
            get { return this.valueDateControl.FixedDateRadioButtonChecked; }
        }

        public bool CYROMEXWhereDateControl_AddToDateCheckBoxChecked
        {
            get { return this.valueDateControl.AddToDateCheckBoxChecked; }
        }
        #endregion

        #region EVENTS

        /// <summary>
        /// The page must carry a "List" query-string value holding a GUID; only the first value is
        /// used. The bindings are made before base.OnLoad and before postback events such as
        /// whereField_OnSelectedIndexChanged run. The drop-downs are filled only on the first load,
        /// so a rebuild on postback does not wipe the user's selections.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            String[] arrStrVals = Request.QueryString.GetValues("List");
            this.spServer = SPControl.GetContextSite(this.Context);
            this.spWeb = SPControl.GetContextWeb(this.Context);
            this.spList = spWeb.Lists.GetList(new Guid(arrStrVals[0]), true);
            this.spFields = spList.Fields;
            if (!Page.IsPostBack)
            {
                FillControls();
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Each filterable column becomes an item with the title as its text and "InternalName|Id"
        /// as its value, the format that FieldDataType, InternalName and FieldID split on.
        /// </summary>
        protected void FillControls()
        {
            whereField.Items.Clear();

            foreach (SPField field in spFields)
            {
                if (this.IsFilterable(field))
                {
                    whereField.Items.Add(new ListItem(field.Title, field.InternalName + '|' + field.Id.ToString()));
                }
            }

            operatorDropDownList.Items.Clear();
            operatorDropDownList.Items.Add(new ListItem("Is equal to", "Eq"));
            operatorDropDownList.Items.Add(new ListItem("Is not equal to", "Neq"));
            operatorDropDownList.Items.Add(new ListItem("Greater than", "Gt"));
            operatorDropDownList.Items.Add(new ListItem("Lower than", "Lt"));
            operatorDropDownList.Items.Add(new ListItem("Greater than or equal to", "Geq"));
            operatorDropDownList.Items.Add(new ListItem("Lower than or equal to", "Leq"));
            operatorDropDownList.Items.Add(new ListItem("Begins with", "BeginsWith"));
            operatorDropDownList.Items.Add(new ListItem("Contains", "Contains"));
        }

        /// <summary>
        /// Excludes hidden and computed columns, columns rejected by ShowField, and columns
        /// SharePoint marks as not filterable. A column that is not filterable is still kept when
        /// it is multi-line text or filterable without recurrence.
        /// </summary>
        protected bool IsFilterable(SPField field)
        {
            if (field.Hidden
                || (!field.Filterable && !(field is SPFieldMultiLineText) && !field.FilterableNoRecurrence)
                || field is SPFieldComputed
                || !this.ShowField(field))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops the LinkTitle and LinkTitleNoMenu columns, hidden columns, and columns not shown
        /// in list settings or view forms. It also drops the attachments column when the list has
        /// attachments turned off. ParentLeafName and ParentVersionString are dropped unless the
        /// web application has document conversions enabled and at least one converter.
        /// </summary>
        protected bool ShowField(SPField field)
        {
            if (field.InternalName == "LinkTitleNoMenu" || field.InternalName == "LinkTitle")
            {
                return false;
            }
            if (field.Hidden)
            {
                return false;
            }
            if (!this.spList.EnableAttachments && SPFieldType.Attachments == field.Type)
            {
                return false;
            }
            if (field.ShowInListSettings == false)
            {
                return false;
            }
            if (field.ShowInViewForms == false)
            {
                return false;
            }
            if (field.Id == SPBuiltInFieldId.ParentLeafName || field.Id == SPBuiltInFieldId.ParentVersionString)
            {
                if (((this.spServer.WebApplication.DocumentConversionsEnabled == false)) || (this.spServer.WebApplication.DocumentConverters.Count == 0))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Re-runs EnableValueControl for the newly chosen column, which empties every editor, so a
        /// value entered for the previous column does not carry over.
        /// </summary>
        protected void whereField_OnSelectedIndexChanged(Object sender, EventArgs e)
        {
            if (whereField.SelectedIndex > -1)
            {
                string fieldvalue = whereField.SelectedValue;
                string[] splittedfieldvalue = fieldvalue.Split('|');
                string strFieldName = splittedfieldvalue[0];
                this.EnableValueControl(strFieldName);
            }
        }

        /// <summary>
        /// Resets the values only: which editor is visible stays the same, and the date control is
        /// reset separately by ClearDateControl. A resolved user is cleared in place rather than
        /// removed from the picker.
        /// </summary>
        public void ClearFields()
        {
            valueDropDown.ClearSelection();
            valueCheckBox.Checked = false;
            if (valuePeoplePicker.ResolvedEntities.Count > 0)
            {
                PickerEntity entity = valuePeoplePicker.ResolvedEntities[0] as PickerEntity;
                if (entity != null)
                {
                    entity.Clear();
                }
            }
            valueTextBox.Text = string.Empty;
        }

        /// <summary>
        /// The entity must be stored before the five-argument overload runs, because that overload
        /// adds selectedPickerEntity to the picker for User columns. The argument must not be null,
        /// since IsResolved is set on it.
        /// </summary>
        public void SetValue(string value, string fieldDataType, string internalName, string selectedwherefield, bool andrelation, PickerEntity selecteduser)
        {
            this.selectedPickerEntity = selecteduser;
            selectedPickerEntity.IsResolved = true;

            this.SetValue(value, fieldDataType, internalName, selectedwherefield, andrelation);
           
        }

        /// <summary>
        /// EnableValueControl must run first because it clears the date control; values set earlier
        /// would be wiped. Setting whereField.Text selects the item whose value equals
        /// selectedwherefield, so that argument must be the "InternalName|Id" value.
        /// </summary>
        public void SetDateValue(string value, string fieldDataType, string internalName, string selectedwherefield, bool andrelation, bool fixeddatechecked, DateTime? fixedDate, bool adddatechecked, int? numberofPeriods, string periodSign, string periodType)
        {
            this.EnableValueControl(internalName);
            valueDateControl.SetDateValue(fixeddatechecked, fixedDate, adddatechecked, numberofPeriods, periodType, periodSign);
            whereField.Text = selectedwherefield;
            radioAnd.Checked = andrelation;
            radioOr.Checked = !andrelation;
        }

        /// <summary>
        /// EnableValueControl runs first because it clears and refills the editors. The value is
        /// placed only afterwards. For lookup and choice columns, setting Text selects the item
        /// with that value; items added as plain strings have value equal to text. DateTime values
        /// are left for SetDateValue. For Boolean, only "1" checks the box.
        /// </summary>
        public void SetValue(string value, string fieldDataType, string internalName, string selectedwherefield, bool andrelation)
         {
            
            this.EnableValueControl(internalName);
            switch (fieldDataType)
            {
                case "Lookup":
                case "LookupMulti":
                case "Choice":
                case "MultiChoice":
                    valueDropDown.Text = value;
                    break;
                case "Boolean":
                    if (value == "1")
                        valueCheckBox.Checked = true;
                    else
                        valueCheckBox.Checked = false;
                    break;
                case "User":
                case "UserMulti":
                    valuePeoplePicker.Entities.Add(selectedPickerEntity);
                    selectedPickerEntity.IsResolved = true;
                    break;
                case "DateTime":
                    break;
                default:
                    valueTextBox.Text = value;
                    break;
            }
            whereField.Text = selectedwherefield;
            radioAnd.Checked = andrelation;
            radioOr.Checked = !andrelation;
        }


        public void ClearDateControl()
        {
            this.valueDateControl.Clear();
        }

        #endregion //EVENTS

        #region PRIVATE METHODS

        /// <summary>
        /// Switches on FieldDataType using the same case labels as EnableValueControl, so it reads
        /// the editor that is shown. Lookup and choice columns give the selected item's text,
        /// Boolean gives "1" or "0", and DateTime gives the date control's string. User columns
        /// give the first resolved entity's DisplayText and keep that entity in
        /// selectedPickerEntity.
        /// </summary>
        private string GetValue()
        {
            string strValue = null;
            switch (FieldDataType)
            {
                case "Lookup":
                case "LookupMulti":
                case "Choice":
                case "MultiChoice":
                    strValue = valueDropDown.SelectedItem.Text;
                    break;
                case "Boolean":
                    if (valueCheckBox.Checked)
                        strValue = "1";
                    else
                        strValue = "0";
                    break;
                case "DateTime":
                    strValue = this.valueDateControl.DateValueString;
                    break;
                case "User":
                case "UserMulti":
                    PickerEntity entity = (PickerEntity)valuePeoplePicker.ResolvedEntities[0];
                    this.selectedPickerEntity = entity;
                    strValue = entity.DisplayText;
                    break;
                default:
                    strValue = valueTextBox.Text;
                    break;
            }
            return strValue;
        }

        /// <summary>
        /// Matches on class, so a custom field class derived from a built-in type is treated as
        /// that type. The enum member names match the switch labels, such as "Boolean" and "User".
        /// A null field, or any other class, gives "Text", because "is" is false for null.
        /// </summary>
        private string GetBaseTypeFromCustomField(SPField field)
        {
            string fieldtype = "Text";

            if (field is SPFieldText)
                fieldtype = DataTypes.Text.ToString();
            else if (field is SPFieldBoolean)
                fieldtype = DataTypes.Boolean.ToString();
            else if (field is SPFieldNumber)
                fieldtype = DataTypes.Number.ToString();
            else if (field is SPFieldDateTime)
                fieldtype = DataTypes.DateTime.ToString();
            else if (field is SPFieldUser)
                fieldtype = DataTypes.User.ToString();

            return fieldtype;
        }

        /// <summary>
        /// Shows the value editor that fits the column's type: the drop-down with the choices of a
        /// choice column or the values of a lookup column's list, the check box for Boolean, the
        /// date control for DateTime, the people picker for users and the text box otherwise. The
        /// other editors are hidden and emptied, so IsValid and GetValue read the one shown.
        /// </summary>
        private void EnableValueControl(string internalName)
        {
            SPField spField = spFields.GetFieldByInternalName(internalName);
            // Uses the same type derivation as FieldDataType.
            string fieldDataType = (spField != null && spField.Type != SPFieldType.Invalid) ? spField.TypeAsString : GetBaseTypeFromCustomField(spField);

            valueTextBox.Text = string.Empty;
            valueDropDown.Items.Clear();
            valueCheckBox.Checked = false;
            valuePeoplePicker.Entities.Clear();
            valueDateControl.Clear();
            // Every editor is hidden here, and exactly one is shown again below.
            valueTextBox.Visible = valueDropDown.Visible = valueCheckBox.Visible = valueDateControl.Visible = valuePeoplePicker.Visible = false;
            switch (fieldDataType)
            {
                case "Lookup":
                case "LookupMulti":
                    SPFieldLookup lookupField = (SPFieldLookup)spField;
                    // Loads every item of the lookup's source list. Each item's lookup-field value
                    // becomes one entry, and a null value becomes an empty string through
                    // Convert.ToString.
                    foreach (SPListItem item in spWeb.Lists[new Guid(lookupField.LookupList)].Items)
                    {
                        valueDropDown.Items.Add(Convert.ToString(item[lookupField.LookupField]));
                    }
                    valueDropDown.Visible = true;
                    break;
                case "Choice":
                case "MultiChoice":
                    // The cast works for both Choice and MultiChoice, because SharePoint's
                    // SPFieldChoice derives from SPFieldMultiChoice.
                    foreach (string choice in ((SPFieldMultiChoice)spField).Choices)
                    {
                        valueDropDown.Items.Add(choice);
                    }
                    valueDropDown.Visible = true;
                    break;
                case "Boolean":
                    valueCheckBox.Visible = true;
                    break;
                case "DateTime":
                    valueDateControl.Visible = true;
                    break;
                case "User":
                case "UserMulti":
                    valuePeoplePicker.Visible = true;
                    break;
                default:
                    valueTextBox.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Raised by the delete link with this control as the sender, so the host can tell which
        /// row to remove.
        /// </summary>
        public event EventHandler ColumnPanelDeleted;

        #endregion //PRIVATE METHODS

        #region LinkButton events

        protected void DeleteColumnLinkButton_Click(object sender, System.EventArgs e)
        {
            // The null check covers the case where no handler is attached.
            if (ColumnPanelDeleted != null)
            {
                ColumnPanelDeleted(this, e);
            }
        }

        #endregion


    }
}
