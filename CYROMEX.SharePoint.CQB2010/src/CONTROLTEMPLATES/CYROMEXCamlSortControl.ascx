<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlSortControl, CYROMEX.SharePoint.CQB2010" %>
<table class="ms-authoringcontrols">
    <tr class="cyromex-sort1">
        <td>First sort by the column:</td>
        <td><asp:DropDownList ID="OrderByDropDown1" runat="server" /></td>
        <td>
            <asp:RadioButton ID="OrderByAscending1" runat="server" GroupName="SortOrder1" Checked="true" /><img id="imgAscending1" runat="server" src="/_layouts/images/sortup.gif" alt="Ascending" />
            <asp:RadioButton ID="OrderByDescending1" runat="server" GroupName="SortOrder1" /><img id="imgDescending1" runat="server" src="/_layouts/images/sortdown.gif" alt="Descending" />
        </td>
    </tr>
    <tr class="cyromex-sort2">
        <td>Then sort by the column:</td>
        <td><asp:DropDownList ID="OrderByDropDown2" runat="server" /></td>
        <td>
            <asp:RadioButton ID="OrderByAscending2" runat="server" GroupName="SortOrder2" Checked="true" /><img id="imgAscending2" runat="server" src="/_layouts/images/sortup.gif" alt="Ascending" />
            <asp:RadioButton ID="OrderByDescending2" runat="server" GroupName="SortOrder2" /><img id="imgDescending2" runat="server" src="/_layouts/images/sortdown.gif" alt="Descending" />
        </td>
    </tr>
</table>
