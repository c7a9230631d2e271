<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlWhereContainerControl, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="CYROMEX" TagName="WhereWhen" Src="~/_controltemplates/CYROMEXCamlWhereWhenControl.ascx" %>
<asp:Panel ID="ContainerPanel" runat="server">
    <CYROMEX:WhereWhen ID="WhereWhenControl1" runat="server" ShowCombiner="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl2" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl3" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl4" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl5" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl6" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl7" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl8" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl9" runat="server" ShowCombiner="true" Visible="false" />
    <CYROMEX:WhereWhen ID="WhereWhenControl10" runat="server" ShowCombiner="true" Visible="false" />
</asp:Panel>
<asp:LinkButton ID="MoreLinkButton" runat="server" Text="Show more columns..." OnClick="MoreLinkButton_Click" />
