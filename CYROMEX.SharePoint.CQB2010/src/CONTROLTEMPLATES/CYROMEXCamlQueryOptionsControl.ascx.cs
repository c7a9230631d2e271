/*
 * Turns the option controls of a CAML query builder into a QueryOptions XML fragment, using the
 * Builder type from CYROMEX.SharePoint.CAML. OnLoad finds the current list from the "List" query
 * string and flags Events or Agenda lists. On the first request it clears the option boxes and,
 * for calendars, presets today's date and client-side click scripts. Each read of QueryOptions
 * makes a new Builder and adds or removes one option per control. When recurrence is expanded it
 * also adds a DateRangesOverlap where field, whose inner XML is kept for the DateRangesOverlap
 * getter. The check-changed handlers enable or disable the input that belongs to their box.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;

using System.Web.UI.HtmlControls;
using System.Text;

using CYROMEX.SharePoint.CAML;
using CYROMEX.SharePoint.CAML.Enumerations; 

namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public class CYROMEXCamlQueryOptionsControl : UserControl
    {
        /// <summary>
        /// RowLimitCheckBox_CheckChanged enables this box's text box while it is ticked and
        /// disables it when it is cleared.
        /// </summary>
        protected CheckBox RowLimitCheckBox;
        protected TextBox RowLimitTextBox;
        protected CheckBox IncludeMandatoryFieldsCheckBox;
        protected CheckBox DatesInUtcCheckBox;
        protected CheckBox FolderCheckBox;
        /// <summary>
        /// FolderCheckBox_CheckChanged enables this panel while FolderCheckBox is ticked and
        /// disables it when it is cleared.
        /// </summary>
        protected Panel FolderPanel;
        /// <summary>
        /// In QueryOptions, RecursiveRadioButton writes ViewAttributes and FolderRadioButton writes
        /// Folder with the text of FolderTextBox.
        /// </summary>
        protected RadioButton RecursiveRadioButton;
        protected RadioButton FolderRadioButton;
        protected TextBox FolderTextBox;
        protected CheckBox ExpandUserFieldCheckBox;
        /// <summary>
        /// QueryOptions reads this box, but it is not reset in OnLoad and is not tested by
        /// ShowQueryOptions.
        /// </summary>
        protected CheckBox ItemIDQueryCheckBox;
        protected CheckBox ExpandRecurrenceCheckBox;
        /// <summary>
        /// The calendar and occurrence controls below are read by QueryOptions only while
        /// ExpandRecurrenceCheckBox is ticked.
        /// </summary>
        protected Label CalendarLabel;
        protected RadioButton CalendarDateRadioButton;
        protected DateTimeControl CalendarDateCalendar;
        protected RadioButton CalendarTodayRadioButton;
        protected Label OccurrenceLabel;
        /// <summary>
        /// The four occurrence radios map to OccurrenceTypes Today, ThisWeek, ThisMonth and
        /// ThisYear, tested in that order.
        /// </summary>
        protected RadioButton OccurenceTodayRadioButton;
        protected RadioButton OccurenceWeekRadioButton;
        protected RadioButton OccurenceMonthRadioButton;
        protected RadioButton OccurenceYearRadioButton;
        protected CheckBox RecurrenceOrderByCheckBox;
        protected CheckBox MeetingInstanceIDCheckBox;
        /// <summary>
        /// MeetingInstanceIDCheckBox_CheckChanged enables this text box while the check box is
        /// ticked, and its text goes into MeetingInstanceID unchanged.
        /// </summary>
        protected TextBox MeetingInstanceIDTextBox;
        /// <summary>
        /// These five boxes feed QueryOptions in the same way as the others, but they are not reset
        /// in OnLoad and are not tested by ShowQueryOptions.
        /// </summary>
        protected CheckBox AttachmentUrlsCheckBox;
        protected CheckBox AttachmentVersionCheckBox;
        protected CheckBox AllUserPermissionsCheckBox;
        protected CheckBox PermissionsCheckBox;
        protected CheckBox IndividualPropertiesCheckBox;

        SPSite spServer;
        SPWeb spWeb;
        /// <summary>
        /// Set in OnLoad on every request; FolderRadioButton_CheckChanged reads its root folder
        /// URL.
        /// </summary>
        SPList spList;

        /// <summary>
        /// Both flags are worked out again in OnLoad on every request, postbacks included, because
        /// they are held in plain fields and not in view state.
        /// </summary>
        bool isCalendar;
        bool isAgenda;

        #region complex properties

        /// <summary>
        /// Holds the where node's inner XML from the latest QueryOptions read; it is not in view
        /// state, so it lasts only for the current request.
        /// </summary>
        string dateRangesOverlap;

        #endregion

        #region EVENTS

        /// <summary>
        /// Events lists get the calendar-only behaviour and Agenda lists set IsAgenda; both need
        /// the "List" query string value to be a GUID.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // If the key is absent, GetValues returns null and the indexing below throws; if the
            // key has several values, only the first is used.
            String[] arrStrVals = Request.QueryString.GetValues("List");
            this.spServer = SPControl.GetContextSite(this.Context);
            this.spWeb = SPControl.GetContextWeb(this.Context);
            this.spList = spWeb.Lists.GetList(new Guid(arrStrVals[0]), true);
            // A list of any other template leaves both flags false, and the else-if means the two
            // flags are never both true.
            if (spList.BaseTemplate == SPListTemplateType.Events)
            {
                isCalendar = true;
            }
            else if (spList.BaseTemplate == SPListTemplateType.Agenda)
            {
                isAgenda = true;
            }

            // On postbacks view state keeps the user's choices, so these defaults are applied only
            // on the first request.
            if (!Page.IsPostBack)
            {
                // Every option starts unchecked on the first load so the first query holds no
                // options.
                this.IncludeMandatoryFieldsCheckBox.Checked = false;
                this.DatesInUtcCheckBox.Checked = false;
                this.ExpandUserFieldCheckBox.Checked = false;
                this.FolderCheckBox.Checked = false;
                this.RowLimitCheckBox.Checked = false;
                this.ExpandRecurrenceCheckBox.Checked = false;
                this.RecurrenceOrderByCheckBox.Checked = false;
                this.MeetingInstanceIDCheckBox.Checked = false;

                if (isCalendar)
                {
                    // Calendar lists default to today and the "today" occurrence, and attach
                    // client script that shows the calendar rows when recurrence is ticked.
                    CalendarDateCalendar.SelectedDate = DateTime.Today;
                    ExpandRecurrenceCheckBox.Attributes.Add("onClick", "javascript:ShowCalendarRow()");
                    CalendarDateRadioButton.Attributes.Add("onClick", "javascript:ShowEventCalendar()");
                    this.CalendarTodayRadioButton.Checked = true;
                    this.OccurenceTodayRadioButton.Checked = true;
                }
            }
            // base.OnLoad raises the Load event after the list and the flags are set, so Load
            // handlers already see IsCalendar and IsAgenda.
            base.OnLoad(e);
        }


        /// <summary>
        /// IsQueryByFieldName is the query options as field name or as display name. Internally we always assume field display name.
        /// </summary>
        public bool IsQueryByFieldName
        {
            get
            {
                // Defaults to true when nothing is stored in view state or the stored value does
                // not parse.
                bool isQueryByFieldName = true;
                if (this.ViewState["IsQueryByFieldName"] != null)
                    bool.TryParse(this.ViewState["IsQueryByFieldName"].ToString(), out isQueryByFieldName);
                return isQueryByFieldName;
            }
            set
            {
                // Stored as a bool in view state so that it survives postbacks; the getter reads
                // it back through ToString and bool.TryParse.
                this.ViewState["IsQueryByFieldName"] = value;
            }
        }

        public bool IsAgenda
        {
            // Only OnLoad sets the backing field, so this is false before OnLoad has run.
            get { return this.isAgenda; }
        }

        public bool IsCalendar
        {
            get { return this.isCalendar; }
        }

        /// <summary>
        /// True when at least one option that adds to the QueryOptions node is ticked.
        /// </summary>
        public bool ShowQueryOptions
        {
            get
            {
                // Only these eight boxes are tested here, so a page where only the ItemIDQuery,
                // attachment or permission boxes are ticked gives false.
                if (this.IncludeMandatoryFieldsCheckBox.Checked
                    || this.DatesInUtcCheckBox.Checked
                    || this.ExpandUserFieldCheckBox.Checked
                    || this.FolderCheckBox.Checked
                    || this.RowLimitCheckBox.Checked
                    || this.ExpandRecurrenceCheckBox.Checked
                    || this.RecurrenceOrderByCheckBox.Checked
                    || this.MeetingInstanceIDCheckBox.Checked
                    )
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// This is the main query option method.
        /// we're creating the QueryOptions node.
        /// in this method, we're also creating the whereclause for the calendar... 
        /// So, first we must evaluate the where clause ! (otherwise calendar whereclauses are not valid)
        /// </summary>
        public string QueryOptions
        {
            get
            {
                StringBuilder tempBuilder = new StringBuilder();
                // A new Builder is made on every read, so the result comes only from the current
                // control states and nothing is carried over from an earlier read.
                Builder caml = new Builder(CamlTypes.QueryOptions);
                // Passes the field-name mode on to the Builder before any option is added.
                caml.IsQueryByFieldName = this.IsQueryByFieldName;

                #region build the QueryOptions values.
                // A ticked row limit with an empty box is treated as no limit; the text is passed
                // on as typed.
                if (this.RowLimitCheckBox.Checked && !string.IsNullOrEmpty(this.RowLimitTextBox.Text))
                {
                    // For example, ticked with "100" adds RowLimit with value "100", while ticked
                    // with "" takes the remove branch; non-numeric text is not checked here.
                    caml.AddQueryOptionField("RowLimit", this.RowLimitTextBox.Text);
                }
                else
                {
                    caml.RemoveQueryOptionField("RowLimit");
                }

                if (this.IncludeMandatoryFieldsCheckBox.Checked)
                {
                    // The value passed is the Checked flag, which is always true inside this
                    // branch; the boolean options below follow the same pattern.
                    caml.AddQueryOptionField("IncludeMandatoryColumns", this.IncludeMandatoryFieldsCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("IncludeMandatoryColumns");
                }

                if (this.DatesInUtcCheckBox.Checked)
                {
                    // The option name is written as "DateInUtc", exactly as in this string.
                    caml.AddQueryOptionField("DateInUtc", this.DatesInUtcCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("DateInUtc");
                }

                if (this.ExpandUserFieldCheckBox.Checked)
                {
                    caml.AddQueryOptionField("ExpandUserField", this.ExpandUserFieldCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("ExpandUserField");
                }

                // Folder options are added or removed only while the folder check box is ticked;
                // when it is cleared neither is touched.
                if (this.FolderCheckBox.Checked)
                {
                    // The two radio checks are independent, so if neither radio is checked, both
                    // ViewAttributes and Folder are removed.
                    if (this.RecursiveRadioButton.Checked)
                    {
                        // Recursive scope is written as the ViewAttributes option.
                        caml.AddQueryOptionField("ViewAttributes", this.RecursiveRadioButton.Checked);
                    }
                    else
                    {
                        caml.RemoveQueryOptionField("ViewAttributes");
                    }
                    if (this.FolderRadioButton.Checked)
                    {
                        // The folder text is passed as typed and may be empty, for example if it
                        // was cleared after FolderRadioButton_CheckChanged filled it in.
                        caml.AddQueryOptionField("Folder", this.FolderTextBox.Text);
                    }
                    else
                    {
                        caml.RemoveQueryOptionField("Folder");
                    }
                }

                // Recurrence expansion needs CalendarDate and a DateRangesOverlap where clause;
                // the clause is built here and exposed through DateRangesOverlap.
                if (this.ExpandRecurrenceCheckBox.Checked)
                {
                    caml.AddQueryOptionField("ExpandRecurrence", this.ExpandRecurrenceCheckBox.Checked);
                    if (this.CalendarDateRadioButton.Checked)
                    {
                        // Uses the date picked in the DateTimeControl, which OnLoad sets to today
                        // on the first request for calendar lists.
                        caml.AddQueryOptionField("CalendarDate", this.CalendarDateCalendar.SelectedDate);
                    }
                    else
                    {
                        // Unless a specific date is picked, today's date is used as the calendar
                        // date.
                        caml.AddQueryOptionField("CalendarDate", DateTime.Today);
                    }
                    // Defaults to Today when no occurrence radio is checked.
                    OccurrenceTypes occurencetype = OccurrenceTypes.Today;
                    if (this.OccurenceTodayRadioButton.Checked)
                    {
                        occurencetype = OccurrenceTypes.Today;
                    }
                    else if (this.OccurenceWeekRadioButton.Checked)
                    {
                        occurencetype = OccurrenceTypes.ThisWeek;
                    }
                    else if (this.OccurenceMonthRadioButton.Checked)
                    {
                        occurencetype = OccurrenceTypes.ThisMonth;
                    }
                    else if (this.OccurenceYearRadioButton.Checked)
                    {
                        occurencetype = OccurrenceTypes.ThisYear;
                    }
                    // andcombiner for daterangesoverlap... 
                    bool andcombiner = false;
                    // Adds DateRangesOverlap to the where node, with the occurrence type as its
                    // value and "And" as its combiner; the where node's inner XML is what
                    // DateRangesOverlap later returns.
                    caml.AddWhereField("DateRangesOverlap", occurencetype, "And", ref andcombiner);
                }
                else
                {
                    // With recurrence off, no where field is added, so the DateRangesOverlap value
                    // taken at the end of this getter holds no overlap clause.
                    caml.RemoveQueryOptionField("ExpandRecurrence");
                    caml.RemoveQueryOptionField("CalendarDate");
                }

                if (this.RecurrenceOrderByCheckBox.Checked)
                {
                    caml.AddQueryOptionField("RecurrenceOrderBy", this.RecurrenceOrderByCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("RecurrenceOrderBy");
                }

                if (this.MeetingInstanceIDCheckBox.Checked)
                {
                    // The meeting instance ID is passed as typed, with no check that it is a
                    // number.
                    caml.AddQueryOptionField("MeetingInstanceID", this.MeetingInstanceIDTextBox.Text);
                }
                else
                {
                    caml.RemoveQueryOptionField("MeetingInstanceID");
                }

                if (this.ItemIDQueryCheckBox.Checked)
                {
                    caml.AddQueryOptionField("ItemIDQuery", this.ItemIDQueryCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("ItemIDQuery");
                }

                if (this.AttachmentUrlsCheckBox.Checked)
                {
                    caml.AddQueryOptionField("IncludeAttachmentUrls", this.AttachmentUrlsCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("IncludeAttachmentUrls");
                }

                if (this.AttachmentVersionCheckBox.Checked)
                {
                    caml.AddQueryOptionField("IncludeAttachmentVersion", this.AttachmentVersionCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("IncludeAttachmentVersion");
                }

                if (this.AllUserPermissionsCheckBox.Checked)
                {
                    caml.AddQueryOptionField("IncludeAllUserPermissions", this.AllUserPermissionsCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("IncludeAllUserPermissions");
                }

                if (this.PermissionsCheckBox.Checked)
                {
                    caml.AddQueryOptionField("IncludePermissions", this.PermissionsCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("IncludePermissions");
                }

                if (this.IndividualPropertiesCheckBox.Checked)
                {
                    caml.AddQueryOptionField("IndividualProperties", this.IndividualPropertiesCheckBox.Checked);
                }
                else
                {
                    caml.RemoveQueryOptionField("IndividualProperties");
                }
                #endregion //build the QueryOptions values.

                // Reading QueryOptions is what fills DateRangesOverlap, so callers must read
                // QueryOptions first or get a stale or null clause.
                dateRangesOverlap = caml.WhereNode.InnerXml;
                // Returns OuterXml, so the result is the whole QueryOptions element including its
                // own tags, not just its children.
                return caml.QueryOptionsNode.OuterXml;
            }
        }

        public string DateRangesOverlap
        {
            // Null until QueryOptions has been read in the current request.
            get { return this.dateRangesOverlap; }
        }

        #region checkbox events

        protected void FolderCheckBox_CheckChanged(Object sender, EventArgs e)
        {
            // The sender is cast to CheckBox, so this handler throws if it is wired to a control
            // of any other type.
            if (((CheckBox)sender).Checked)
            {
                FolderPanel.Enabled = true;
            }
            else
            {
                FolderPanel.Enabled = false;
            }
        }

        protected void RowLimitCheckBox_CheckChanged(Object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                RowLimitTextBox.Enabled = true;
            }
            else
            {
                RowLimitTextBox.Enabled = false;
            }
        }

        protected void FolderRadioButton_CheckChanged(Object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                // The path is filled in only when the box is empty, so a path the user has already
                // typed is kept when the radio is checked again.
                if (FolderTextBox.Text.Length == 0)
                {
                    // Starts the folder path at the list's root folder with a trailing slash, so
                    // the user only adds the subfolder name.
                    FolderTextBox.Text = this.spList.RootFolder.Url + "/";
                }
                FolderTextBox.Enabled = true;
            }
            else
            {
                // Unchecking the radio keeps the text; QueryOptions then skips Folder because it
                // checks the radio, not the text.
                FolderTextBox.Enabled = false;
            }
        }

        protected void MeetingInstanceIDCheckBox_CheckChanged(Object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                // Enables the text box while MeetingInstanceID is ticked; the text box keeps its
                // text when disabled.
                MeetingInstanceIDTextBox.Enabled = true;
            }
            else
            {
                MeetingInstanceIDTextBox.Enabled = false;
            }
        }

        #endregion // checkboxevents
        #endregion // events

  
    }
}
