<%@ Page Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.Layouts.CYROMEXPreviewCamlQuery, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<%@ Register TagPrefix="CYROMEX" TagName="Result" Src="~/_controltemplates/CYROMEXCamlResultControl.ascx" %>
<html>
<head runat="server">
    <title>Preview CAML Query</title>
</head>
<body>
    <form id="PreviewForm" runat="server">
        <SharePoint:FormDigest ID="FormDigest1" runat="server" />
        <asp:SiteMapPath ID="Breadcrumb" runat="server" SiteMapProvider="SPXmlContentMapProvider" />
        <h2><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="Preview CAML Query" /></h2>
        <CYROMEX:Result ID="ResultControl1" runat="server" />
        <input type="button" id="CloseBottomButton" runat="server" value="Close" onclick="window.close();" />
    </form>
</body>
</html>
