<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlWhereControl, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="CYROMEX" TagName="WhereContainer" Src="~/_controltemplates/CYROMEXCamlWhereContainerControl.ascx" %>
<div class="ms-authoringcontrols">
    <asp:RadioButton ID="NoFilterRadioButton" runat="server" GroupName="Filter" Text="Show all of the items" Checked="true" /><img id="imgNoFilter" runat="server" src="/_layouts/images/blank.gif" alt="" />
    <br />
    <asp:RadioButton ID="FilterRadioButton" runat="server" GroupName="Filter" Text="Show items only when the following is true:" /><img id="img2" runat="server" src="/_layouts/images/blank.gif" alt="" />
    <div class="cyromex-filter">
        <CYROMEX:WhereContainer ID="WhereWhenContainerControl" runat="server" />
    </div>
</div>
