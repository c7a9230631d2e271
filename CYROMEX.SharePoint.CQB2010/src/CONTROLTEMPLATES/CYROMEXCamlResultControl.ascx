<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlResultControl, CYROMEX.SharePoint.CQB2010" %>
<div class="ms-authoringcontrols">
    <asp:RadioButton ID="csharpRadioButton" runat="server" GroupName="Language" Text="C#" AutoPostBack="true" OnCheckedChanged="Requery" />
    <asp:RadioButton ID="vbRadioButton" runat="server" GroupName="Language" Text="VB" AutoPostBack="true" OnCheckedChanged="Requery" />
    <asp:RadioButton ID="xmlRadioButton" runat="server" GroupName="Language" Text="CAML" AutoPostBack="true" OnCheckedChanged="Requery" />
    |
    <asp:RadioButton ID="datatableRadioButton" runat="server" GroupName="Output" Text="DataTable" AutoPostBack="true" OnCheckedChanged="Requery" />
    <asp:RadioButton ID="collectionRedioButton" runat="server" GroupName="Output" Text="SPListItemCollection" AutoPostBack="true" OnCheckedChanged="Requery" />
    <div style="display:<%= ShowPreview ? "block" : "none" %>">
        <asp:Label ID="QueryLabel" runat="server" Text="Query:" /><br />
        <asp:TextBox ID="CamlTextBox" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="15" Columns="100" />
    </div>
    <asp:Label ID="ResultLabel" runat="server" Text="Result:" />
    <asp:GridView ID="camlGridView" runat="server" CssClass="ms-listviewtable" />
</div>
