<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlWhereWhenControl, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<%@ Register TagPrefix="CYROMEX" TagName="WhereDate" Src="~/_controltemplates/CYROMEXCamlWhereDateControl.ascx" %>
<div class="ms-authoringcontrols">
    <asp:RadioButton ID="radioAnd" runat="server" GroupName="Combiner" Text="And" Checked="true" />
    <asp:RadioButton ID="radioOr" runat="server" GroupName="Combiner" Text="Or" />
    <asp:LinkButton ID="DeleteColumnLinkButton" runat="server" Text="Delete" OnClick="DeleteColumnLinkButton_Click" />
    <br />
    Show the items when the column
    <asp:DropDownList ID="whereField" runat="server" AutoPostBack="true" OnSelectedIndexChanged="whereField_OnSelectedIndexChanged" />
    <asp:DropDownList ID="operatorDropDownList" runat="server" />
    <asp:TextBox ID="valueTextBox" runat="server" />
    <asp:DropDownList ID="valueDropDown" runat="server" Visible="false" />
    <asp:CheckBox ID="valueCheckBox" runat="server" Text="Yes" Visible="false" />
    <CYROMEX:WhereDate ID="valueDateControl" runat="server" Visible="false" />
    <SharePoint:PeopleEditor ID="valuePeoplePicker" runat="server" Visible="false" />
</div>
