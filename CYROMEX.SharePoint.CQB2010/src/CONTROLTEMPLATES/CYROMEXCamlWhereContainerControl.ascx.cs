/*
 * Manages ten fixed filter rows that together produce the Where element of a CAML query.
 * MoreLinkButton reveals rows one at a time and the delete handler hides them again. Both keep the
 * highest visible row number in view state under "WhereCounter", so that value must stay in step
 * with row visibility. On delete, every row after the removed one copies its values down one
 * place, so the visible rows stay packed from row 1. WhereFields then walks the visible, valid
 * rows in number order and feeds each one to a Builder, passing internal names or field IDs
 * according to the view-state flag IsQueryByFieldName.
 */
namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using CYROMEX.SharePoint.CAML;

    public class CYROMEXCamlWhereContainerControl : System.Web.UI.UserControl
    {
        #region Controls

        protected System.Web.UI.WebControls.Panel ContainerPanel;
        /// <summary>
        /// Rows are also looked up by the id "WhereWhenControl" followed by their number, so
        /// WhereFields, the add handler and the delete shifting all depend on the markup keeping
        /// those ids.
        /// </summary>
        protected CYROMEXCamlWhereWhenControl WhereWhenControl1;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl2;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl3;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl4;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl5;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl6;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl7;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl8;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl9;
        protected CYROMEXCamlWhereWhenControl WhereWhenControl10;
        protected System.Web.UI.WebControls.LinkButton MoreLinkButton;

        #endregion Controls

        #region Fields (5)

        private SPSite spServer;
        private SPWeb spWeb;
        private SPList spList;
        private SPFieldCollection spFields;
        private int wherecounter;

        #endregion Fields

        #region Properties (2) 

        /// <summary>
        /// Defaults to true when nothing is stored in view state or the stored value does not
        /// parse.
        /// </summary>
        public bool IsQueryByFieldName
        {
            get 
            {
                bool isQueryByFieldName = true;
                if (this.ViewState["IsQueryByFieldName"] != null)
                {
                    // bool.TryParse sets its out value to false when parsing fails, so a stored
                    // value that does not parse reads as false, not as the initial true.
                    bool.TryParse(this.ViewState["IsQueryByFieldName"].ToString(), out isQueryByFieldName);
                }

                return isQueryByFieldName;
            }
            set
            {
                this.ViewState["IsQueryByFieldName"] = value;
            }
        }

        public string WhereFields
        {
            get
            {
                bool itemwritten = false;
                bool fieldwritten = false;

                // A new builder is created on every read, so reading the property twice does not
                // add the rows twice.
                CYROMEX.SharePoint.CAML.Builder camlBuilder = new CYROMEX.SharePoint.CAML.Builder(CYROMEX.SharePoint.CAML.Enumerations.CamlTypes.Query);
                // Copied onto the builder before any field is added so that it matches the
                // identifier passed below: InternalName when true, FieldID when false.
                camlBuilder.IsQueryByFieldName = this.IsQueryByFieldName;

                // Walks the ten fixed rows in order, taking only visible and valid ones. Row 1 is
                // added without a combiner; every later row passes its And/Or combiner.
                for (int i = 1; i <= 10; i++)
                {
                    CYROMEXCamlWhereWhenControl whereedit =
                        (CYROMEXCamlWhereWhenControl)this.FindControl("WhereWhenControl" + i);
                    // Hidden rows and rows whose IsValid is false are skipped without ending the
                    // walk; with rows 1 and 3 usable, both are written and row 2 is passed over.
                    if (whereedit != null && whereedit.Visible && whereedit.IsValid)
                    {
                        itemwritten = true;
                        // The overload is chosen by row number alone. Row 1 passes fieldwritten by
                        // ref and has no combiner, while later rows pass their Combiner and
                        // receive fieldwritten through out.
                        if (i == 1)
                        {
                            if (this.IsQueryByFieldName)
                            {
                                camlBuilder.AddWhereField(whereedit.InternalName, whereedit.FieldValue, whereedit.FieldDataType, whereedit.Operator, ref fieldwritten);
                            }
                            else
                            {
                                camlBuilder.AddWhereField(whereedit.FieldID, whereedit.FieldValue, whereedit.FieldDataType, whereedit.Operator, ref fieldwritten);
                            }
                        }
                        else
                        {
                            if (this.IsQueryByFieldName)
                            {
                                camlBuilder.AddWhereField(whereedit.InternalName, whereedit.FieldValue, whereedit.FieldDataType, whereedit.Operator, whereedit.Combiner, out fieldwritten);
                            }
                            else
                            {
                                camlBuilder.AddWhereField(whereedit.FieldID, whereedit.FieldValue, whereedit.FieldDataType, whereedit.Operator, whereedit.Combiner, out fieldwritten);
                            }
                        }
                    }
                }

                // Returns an empty string when no row contributed, so callers can detect "no
                // filter".
                if (itemwritten)
                {
                    // OuterXml includes the Where element itself, which is why the query page
                    // strips the "<Where>" tags before merging a date-overlap condition into it.
                    return camlBuilder.WhereNode.OuterXml;
                }

                return string.Empty;
            }
        }

        #endregion Properties 

        #region Methods (5) 

        // Protected Methods (2) 

        protected void MoreLinkButton_Click (object sender, EventArgs e)
        {
            // The counter is absent until the first click, which sets it to 2 and reveals row 2.
            // Each later click raises it by one, so the third click shows row 4; once it reaches
            // 10 it stays there and row 10 is simply shown again.
            if (this.ViewState["WhereCounter"] == null)
            {
                this.ViewState["WhereCounter"] = wherecounter = 2;
            }
            else
            {
                wherecounter = (int)this.ViewState["WhereCounter"];
                // The counter stops at the tenth and last row.
                if (wherecounter < 10)
                    wherecounter++;
                this.ViewState["WhereCounter"] = wherecounter;
            }

            // The row is searched inside ContainerPanel; if no row has that id, nothing is shown,
            // but the counter has already been stored.
            CYROMEXCamlWhereWhenControl tmpLastControl = (CYROMEXCamlWhereWhenControl)this.ContainerPanel.FindControl("WhereWhenControl" + wherecounter.ToString());
            if (tmpLastControl != null)
            {
                tmpLastControl.Visible = true;
            }
        }

        /// <summary>
        /// Delete handlers are attached again on every request because event subscriptions are not
        /// kept across postbacks. OnLoad runs before postback events are raised, so a delete click
        /// still reaches the handler.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Rows 2 to 10 can raise delete events; row 1 has no delete link.
            this.WhereWhenControl2.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl3.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl4.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl5.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl6.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl7.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl8.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl9.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;
            this.WhereWhenControl10.ColumnPanelDeleted += this.WhereWhenControl_ColumnPanelDeleted;

            //Query string bevat de parameters in url. Haalt onder meer de list id uit.
            string[] idqs = Request.QueryString.GetValues("List");
            // Reads the list GUID from the first List query-string value; a missing value throws
            // on the index and a malformed one throws in the Guid constructor.
            spServer = SPControl.GetContextSite(Context);
            spWeb = SPControl.GetContextWeb(Context);
            spList = spWeb.Lists.GetList(new Guid(idqs[0]), true);
            spFields = spList.Fields;

            // Query-by-name is the default on first load.
            if (!this.Page.IsPostBack)
            {
                this.ViewState["IsQueryByFieldName"] = true;
            }

            base.OnLoad(e);
        }

        // Private Methods (2) 

        private void WhereWhenControl_ColumnPanelDeleted(Object sender, EventArgs e)
        {
            CYROMEXCamlWhereWhenControl deletedcontrol = sender as CYROMEXCamlWhereWhenControl;

            string deletedcontrolId = deletedcontrol.ID;

            // The row number is what follows "WhereWhenControl" in the id.
            string Id = deletedcontrolId.Remove(0, "WhereWhenControl".Length);

            // Throws if no row was ever added, because the counter is missing from view state.
            int wherecntr = int.Parse(this.ViewState["WhereCounter"].ToString());

            int intId;
            if (int.TryParse(Id, out intId))
            {
                // Example with a counter of 4 and row 2 deleted: i = 2 copies row 3 into row 2 and
                // clears row 3; i = 3 copies row 4 into row 3 and clears row 4; i = 4 is the last,
                // so row 4 is hidden and the counter drops to 3.
                if (intId == wherecntr)
                {
                    //Ok this is the last control. So just reset its controls and make it
                    //invisible
                    deletedcontrol.ClearFields();
                    deletedcontrol.Visible = false;
                    wherecntr--;
                    this.ViewState["WhereCounter"] = wherecntr;
                }
                else
                {
                    //ok this is a somewhere in the middle. We'll have to start shifting.
                    int startpoint = intId;
                    for (int i = startpoint; i <= wherecntr; i++)
                    {

                        CYROMEXCamlWhereWhenControl tmpControl = this.FindControl("WhereWhenControl" + i) as CYROMEXCamlWhereWhenControl;
                        int id = i + 1;
                        string controlid = tmpControl.ID;
                        //if this is not the last control we do the shifting
                        if (i != wherecntr)
                        {

                            CYROMEXCamlWhereWhenControl shiftControl = this.FindControl("WhereWhenControl" + id) as CYROMEXCamlWhereWhenControl;
                            // we check if the shifting control is empty such as the last control
                            if (shiftControl != null)
                            {
                                controlid = shiftControl.ID;
                                // User rows also carry the selected user and DateTime rows carry
                                // the whole date-control state, each through its own setter. Any
                                // other type copies the value, data type, internal name, selected
                                // field and And choice.
                                if (shiftControl.FieldDataType == "User" || shiftControl.FieldDataType == "UserMulti")
                                {
                                    tmpControl.SetValue(shiftControl.FieldValue, shiftControl.FieldDataType, shiftControl.InternalName, shiftControl.SelectedWhereField, shiftControl.AndSelected, shiftControl.SelectedUser);
                                }
                                else if (shiftControl.FieldDataType == "DateTime")
                                {
                                    tmpControl.SetDateValue(shiftControl.FieldValue, shiftControl.FieldDataType, shiftControl.InternalName, shiftControl.SelectedWhereField, shiftControl.AndSelected, shiftControl.CYROMEXWhereDateControl_FixedDateRadioChecked, shiftControl.CYROMEXWhereDateControl_FixedDate, shiftControl.CYROMEXWhereDateControl_AddToDateCheckBoxChecked, shiftControl.CYROMEXWhereDateControl_NumberOfPeriods, shiftControl.CYROMEXWhereDateControl_PeriodSign, shiftControl.CYROMEXWhereDateControl_PeriodType);
                                    // The source row's date control is reset here, in addition to
                                    // the ClearFields call that follows for every type.
                                    shiftControl.ClearDateControl();
                                }
                                else
                                {
                                    tmpControl.SetValue(shiftControl.FieldValue, shiftControl.FieldDataType, shiftControl.InternalName, shiftControl.SelectedWhereField, shiftControl.AndSelected);
                                }
                                // The operator is not among the setter arguments, so it is copied
                                // separately.
                                tmpControl.Operator = shiftControl.Operator;
                                // Clearing the source leaves it empty for the next pass, which
                                // fills it from the row after it.
                                shiftControl.ClearFields();
                            }
                        }
                        else
                        {
                            //last one, set invisible clear all values ect.
                            tmpControl.ClearFields();
                            tmpControl.Visible = false;
                            wherecntr--;
                            this.ViewState["WhereCounter"] = wherecntr;
                        }
                    }
                }
            }
        }

        #endregion Methods 
    }
}
