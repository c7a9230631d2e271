/*
 * Produces the date value of a CAML Where condition from a choice of Today, Now or a fixed date,
 * optionally shifted by a signed number of days, months or years. DateValueString reads the radio
 * buttons, checkbox and lists and returns either a CAML Today or Now element or an ISO 8601 date
 * string. Month and year shifts from Today are turned into a day count through CalculateOffset.
 * FillControls must fill the sign and period lists on first load, because DateValueString and
 * SetDateValue both depend on their items. SetDateValue and Clear let another control load or
 * reset the whole state.
 */
namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using System;
    using System.Web;

    /// <summary>
    ///		Summary description for CYROMEXCamlWhereDateControl.
    /// </summary>
    public class CYROMEXCamlWhereDateControl : System.Web.UI.UserControl
    {
        #region Controls

        protected System.Web.UI.WebControls.RadioButton FixedDateRadioButton;
        protected Microsoft.SharePoint.WebControls.DateTimeControl FixedDateCalendar;
        protected System.Web.UI.WebControls.RadioButton TodayRadioButton;
        protected System.Web.UI.WebControls.RadioButton NowRadioButton;
        protected System.Web.UI.WebControls.CheckBox AddToDateCheckBox;
        protected System.Web.UI.WebControls.DropDownList PeriodSignDropDown;
        protected System.Web.UI.WebControls.TextBox NumberOfPeriodsTextBox;
        protected System.Web.UI.WebControls.DropDownList PeriodTypeDropDown;

        #endregion Controls

        #region Fields (4)

        private SPSite spServer;
        private SPWeb spWeb;
        private SPList spList;
        private SPFieldCollection spFields;

        #endregion Fields

        #region Properties (8) 

        /// <summary>
        /// Null whenever the fixed-date option is not selected, even if the calendar holds a date.
        /// </summary>
        public DateTime? FixedDate
        {
            get
            {
                if (this.FixedDateRadioButton.Checked)
                {
                    return this.FixedDateCalendar.SelectedDate;
                }

                return null;
            }
        }

        public string PeriodType
        {
            get
            {
                // Returns the item value ("Days", "Months" or "Years"), not the display text; this
                // is the form SetDateValue expects back.
                return PeriodTypeDropDown.SelectedValue;
            }
        }

        public string PeriodSign
        {
            get
            {
                // Returns "Plus" or "Min", the values of the sign list, whereas DateValueString
                // works with the display text "+" or "-".
                return PeriodSignDropDown.SelectedValue;
            }
        }

        /// <summary>
        /// Null when the box is empty; int.Parse throws on non-numeric text.
        /// </summary>
        public int? NumberOfPeriods
        {
            get
            {
                if (string.IsNullOrEmpty(this.NumberOfPeriodsTextBox.Text))
                {
                    return null;
                }

                return int.Parse(this.NumberOfPeriodsTextBox.Text);
            }
        }

        public bool FixedDateRadioButtonChecked
        {
            get { return this.FixedDateRadioButton.Checked; }
        }

        public bool AddToDateCheckBoxChecked
        {
            get { return this.AddToDateCheckBox.Checked; }
        }

        /// <summary>
        /// Fills in the whereClause fields with all values collected on the page.
        /// </summary>
        public string DateValueString
        {
            get
            {
                string whereDateStatement = null;
                // The first three checks return the plain selection when nothing is to be added.
                // With none of the three date options checked, the property falls through every
                // branch and returns null.
                if (TodayRadioButton.Checked && !AddToDateCheckBox.Checked)
                {
                    whereDateStatement = "<Today />";
                    return whereDateStatement;
                }
                
                if (NowRadioButton.Checked && !AddToDateCheckBox.Checked)
                {
                    whereDateStatement = "<Now />";
                    return whereDateStatement;
                }

                int periodsToAdd, offset;
                DateTime date;

                if (FixedDateRadioButton.Checked && !AddToDateCheckBox.Checked)
                {
                    DateTime selecteddate = FixedDateCalendar.SelectedDate;
                    // ISO 8601, whatever the server's culture.
                    whereDateStatement = selecteddate.ToString("s");
                    return whereDateStatement;
                }

                // An empty period count is treated as 1 and written back to the textbox.
                if (AddToDateCheckBox.Checked && NumberOfPeriodsTextBox.Text.Length == 0)
                {
                    NumberOfPeriodsTextBox.Text = "1";
                }

                // Now with periods added is written as Today with an offset.
                if (TodayRadioButton.Checked || NowRadioButton.Checked)
                {
                    if (AddToDateCheckBox.Checked && PeriodTypeDropDown.SelectedValue == "Days")
                    {
                        // Day offsets use the sign's display text directly, giving for example
                        // OffsetDays = '-3'.
                        whereDateStatement = "<Today OffsetDays = '" +
                                PeriodSignDropDown.SelectedItem.Text +
                                NumberOfPeriodsTextBox.Text +
                                "'/>";
                    }
                    else
                    {
                        // CAML Today supports only day offsets, so months and years are turned
                        // into a day count measured from today. For example, -1 month from 31
                        // March gives 29 February in a leap year, an offset of -31.
                        periodsToAdd = 1;
                        // For "+" the count is used as it is; otherwise the "-" text is put in
                        // front of it, so a count of 2 becomes -2.
                        if (PeriodSignDropDown.SelectedItem.Text == "+")
                        {
                            periodsToAdd = Convert.ToInt32(NumberOfPeriodsTextBox.Text);
                        }
                        else
                        {
                            periodsToAdd = Convert.ToInt32(PeriodSignDropDown.SelectedItem.Text +
                                NumberOfPeriodsTextBox.Text);
                        }

                        // Only Months, Years or an unrecognised type reach this point, and always
                        // with adding switched on; an unrecognised type gets an offset of 0 from
                        // CalculateOffset.
                        offset = this.CalculateOffset(DateTime.Today, periodsToAdd, PeriodTypeDropDown.SelectedValue);
                        
                        // The offset is computed from the server's current date each time the
                        // property is read, so the day count written into the element reflects
                        // that moment.
                        whereDateStatement = "<Today OffsetDays = '" + offset.ToString() + "' />";
                    }
                }
                else if (FixedDateRadioButton.Checked)
                {
                    date = FixedDateCalendar.SelectedDate;
                    if (!AddToDateCheckBox.Checked)
                    {
                        whereDateStatement = date.Date.ToString("s");
                    }
                    else
                    {
                        periodsToAdd = 1;
                        if (PeriodSignDropDown.SelectedItem.Text == "+")
                        {
                            periodsToAdd = Convert.ToInt32(NumberOfPeriodsTextBox.Text);
                        }
                        else
                        {
                            periodsToAdd = Convert.ToInt32(PeriodSignDropDown.SelectedItem.Text +
                                NumberOfPeriodsTextBox.Text);
                        }

                        // Months and years are added calendar-wise to the chosen date; an unknown
                        // period type leaves the date unchanged.
                        switch (PeriodTypeDropDown.SelectedValue)
                        {
                            case "Days":
                                date = date.AddDays(periodsToAdd);
                                break;
                            case "Months":
                                date = date.AddMonths(periodsToAdd);
                                break;
                            case "Years":
                                date = date.AddYears(periodsToAdd);
                                break;
                            default:
                                break;
                        }

                        // AddMonths and AddYears clamp to the last valid day of the target month,
                        // and taking Date drops the time, so the string always ends in T00:00:00.
                        whereDateStatement = date.Date.ToString("s");
                    }
                }

                return whereDateStatement;
            }
        }

        #endregion Properties 

        #region Methods (5) 

        protected override void OnLoad(EventArgs e)
        {
            // Needs a List query-string value holding a GUID; the list and its fields are loaded
            // again on every request.
            string[] idqs = Request.QueryString.GetValues("List");
            spServer = SPControl.GetContextSite(Context);
            spWeb = SPControl.GetContextWeb(Context);
            spList = SPControl.GetContextWeb(Context).Lists.GetList(new Guid(idqs[0]), true);
            spFields = spList.Fields;

            if (!this.Page.IsPostBack)
            {
                // Filled only on first load; on postbacks the list items and client attributes
                // come back from view state.
                this.FillControls();
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// public method used to set the values of the controls
        /// </summary>
        public void SetDateValue(bool fixeddateradiochecked, DateTime? fixedDate, bool adddatecheckboxchecked, int? numberOfPeriods, string periodType, string periodSign)
        {
            // A false flag selects Today; the Now option is left untouched.
            this.FixedDateRadioButton.Checked = fixeddateradiochecked;
            this.TodayRadioButton.Checked = !fixeddateradiochecked;
            // The script key "showCalendar" is shared, so when several date controls on one page
            // call this, the script is registered only once.
            if (fixeddateradiochecked)
            {
                // Re-shows the calendar on the client because it is hidden by default.
                this.Page.RegisterStartupScript("showCalendar", "<script>ShowCalendar()</script>");
            }

            this.AddToDateCheckBox.Checked = adddatecheckboxchecked;
            // A null date clears the calendar rather than keeping the previous selection.
            if (fixedDate.HasValue)
            {
                this.FixedDateCalendar.SelectedDate = fixedDate.Value;
            }
            else
            {
                this.FixedDateCalendar.ClearSelection();
            }

            // Setting Text on a list selects the item by its value, so periodSign must be "Plus"
            // or "Min" and periodType "Days", "Months" or "Years", which is what the PeriodSign
            // and PeriodType properties return. Without a count, all three controls are left as
            // they were.
            if (numberOfPeriods.HasValue)
            {
                this.NumberOfPeriodsTextBox.Text = numberOfPeriods.Value.ToString();
                this.PeriodSignDropDown.Text = periodSign;
                this.PeriodTypeDropDown.Text = periodType;
            }
        }

        /// <summary>
        /// Runs on first load only: defaults the calendar to today and the count to 1, and fills
        /// the sign and period lists, whose display text ("+" and "-") is what DateValueString
        /// relies on.
        /// </summary>
        private void FillControls()
        {
            this.FixedDateCalendar.SelectedDate = DateTime.Today;
            FixedDateRadioButton.Attributes.Add("onClick", "javascript:ShowCalendar()");
            TodayRadioButton.Attributes.Add("onClick", "javascript:HideCalendar()");
            AddToDateCheckBox.Attributes.Add("onClick", "javascript:DisableAddToDateControls()");
            NumberOfPeriodsTextBox.Text = "1";
           
            PeriodSignDropDown.Items.Clear();
            PeriodSignDropDown.Items.Add(new System.Web.UI.WebControls.ListItem("+", "Plus"));
            PeriodSignDropDown.Items.Add(new System.Web.UI.WebControls.ListItem("-", "Min"));

            PeriodTypeDropDown.Items.Clear();
            PeriodTypeDropDown.Items.Add(new System.Web.UI.WebControls.ListItem("Day(s)", "Days"));
            PeriodTypeDropDown.Items.Add(new System.Web.UI.WebControls.ListItem("Month(s)", "Months"));
            PeriodTypeDropDown.Items.Add(new System.Web.UI.WebControls.ListItem("Year(s)", "Years"));
        }

        public void Clear()
        {
            // Resets to Today with no offset and a count of 1; the sign and period type lists keep
            // their current selections.
            this.TodayRadioButton.Checked = true;
            this.FixedDateCalendar.ClearSelection();            
            this.AddToDateCheckBox.Checked = false;
            this.NumberOfPeriodsTextBox.Text = "1";

        }

        /// <summary>
        /// Calculates the number of days between the date and the date shifted by the given number of periods.
        /// </summary> 
        private int CalculateOffset(DateTime date, int numberOfPeriods, string periodType)
        {
            DateTime calculateddate;
            int offset = 0;
            TimeSpan timeSpan;

            // DateValueString sends Days through its own branch, so "Days" and any other type fall
            // to the default here and return 0.
            switch (periodType)
            {
                case "Months":
                    calculateddate = date.AddMonths(numberOfPeriods);
                    // Called with DateTime.Today, both dates are at midnight, so TotalDays is a
                    // whole number and the conversion does not round. For example, +2 months
                    // across a 30-day month followed by a 31-day month gives 61.
                    timeSpan = calculateddate - date;
                    offset = Convert.ToInt32(timeSpan.TotalDays);
                    break;
                case "Years" :
                    calculateddate = date.AddYears(numberOfPeriods);
                    timeSpan = calculateddate - date;
                    offset = Convert.ToInt32(timeSpan.TotalDays);
                    break;
                default:
                    break;
            }

            return offset;
        }

        #endregion Methods
    }
}
