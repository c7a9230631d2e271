<%@ Page Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.Layouts.CYROMEXCamlType, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<html>
<head runat="server">
    <title>CAML Query Type</title>
</head>
<body>
    <form id="CamlTypeForm" runat="server">
        <asp:SiteMapPath ID="Breadcrumb" runat="server" SiteMapProvider="SPXmlContentMapProvider" />
        <h2><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="CAML Query Type" /></h2>
        <p><SharePoint:EncodedLiteral ID="EncodedLiteral2" runat="server" Text="Choose the kind of CAML query to build for this list." /></p>
        <p>
            <a href="CYROMEXBasicCamlQuery.aspx?List=<%= Server.UrlEncode(Request.QueryString["List"]) %>"><SharePoint:EncodedLiteral ID="EncodedLiteral3" runat="server" Text="Basic CAML Query" /></a>:
            the columns to show, up to two sort columns, filters and query options.
        </p>
    </form>
</body>
</html>
