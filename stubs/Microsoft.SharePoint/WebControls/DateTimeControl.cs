// Stand-in for SharePoint (not the real product): a date (and time) box; the date is kept across
// postbacks in its text box.
namespace Microsoft.SharePoint.WebControls
{
    using System;
    using System.Web.UI.WebControls;

    public class DateTimeControl : CompositeControl
    {
        private TextBox dateBox;

        public bool DateOnly { get; set; }

        /// <summary>
        /// Gets or sets the date in the box; an empty or unreadable box gives the current date and time.
        /// </summary>
        public DateTime SelectedDate
        {
            get
            {
                this.EnsureChildControls();
                DateTime date;
                return DateTime.TryParse(this.dateBox.Text, out date) ? date : DateTime.Now;
            }

            set
            {
                this.EnsureChildControls();
                this.dateBox.Text = this.DateOnly ? value.ToShortDateString() : value.ToString("g");
            }
        }

        public void ClearSelection()
        {
            this.EnsureChildControls();
            this.dateBox.Text = string.Empty;
        }

        protected override void CreateChildControls()
        {
            this.dateBox = new TextBox { ID = "Date" };
            this.Controls.Add(this.dateBox);
        }
    }
}
