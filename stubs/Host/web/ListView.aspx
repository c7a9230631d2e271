<%@ Page Language="C#" %>
<%@ Import Namespace="Microsoft.SharePoint" %>
<%@ Import Namespace="Microsoft.SharePoint.WebControls" %>
<%-- Stand-in for a SharePoint list view (not the real product): the items of the list given by its ID. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        SPList list = SPControl.GetContextWeb(Context).Lists.GetList(new Guid(Request.QueryString["List"]), true);
        ListTitle.Text = list.Title;
        ListItems.DataSource = list.Items.GetDataTable();
        ListItems.DataBind();
    }
</script>
<html>
<head><title>List view</title></head>
<body>
    <h2><asp:Literal ID="ListTitle" runat="server" Mode="Encode" /></h2>
    <asp:GridView ID="ListItems" runat="server" />
</body>
</html>
