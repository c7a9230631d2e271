namespace CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES
{
    public partial class CYROMEXCamlViewFieldsControl
    {
        protected global::System.Web.UI.HtmlControls.HtmlTable viewFieldsTable;
    }
}
