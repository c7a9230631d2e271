namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public partial class CYROMEXCamlSortControl
    {
        protected global::System.Web.UI.WebControls.DropDownList OrderByDropDown1;
        protected global::System.Web.UI.WebControls.RadioButton OrderByAscending1;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgAscending1;
        protected global::System.Web.UI.WebControls.RadioButton OrderByDescending1;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgDescending1;
        protected global::System.Web.UI.WebControls.DropDownList OrderByDropDown2;
        protected global::System.Web.UI.WebControls.RadioButton OrderByAscending2;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgAscending2;
        protected global::System.Web.UI.WebControls.RadioButton OrderByDescending2;
        protected global::System.Web.UI.HtmlControls.HtmlImage imgDescending2;
    }
}
