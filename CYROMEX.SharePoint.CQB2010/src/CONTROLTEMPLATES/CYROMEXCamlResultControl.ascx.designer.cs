namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public partial class CYROMEXCamlResultControl
    {
        protected global::System.Web.UI.WebControls.RadioButton csharpRadioButton;
        protected global::System.Web.UI.WebControls.RadioButton vbRadioButton;
        protected global::System.Web.UI.WebControls.RadioButton xmlRadioButton;
        protected global::System.Web.UI.WebControls.RadioButton datatableRadioButton;
        protected global::System.Web.UI.WebControls.RadioButton collectionRedioButton;
        protected global::System.Web.UI.WebControls.Label QueryLabel;
        protected global::System.Web.UI.WebControls.TextBox CamlTextBox;
        protected global::System.Web.UI.WebControls.Label ResultLabel;
        protected global::System.Web.UI.WebControls.GridView camlGridView;
    }
}
