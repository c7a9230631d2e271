<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlQueryOptionsControl, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<table class="ms-authoringcontrols">
    <tr>
        <td><asp:CheckBox ID="RowLimitCheckBox" runat="server" Text="Row limit" AutoPostBack="true" OnCheckedChanged="RowLimitCheckBox_CheckChanged" /></td>
        <td><asp:TextBox ID="RowLimitTextBox" runat="server" Columns="5" Enabled="false" /></td>
    </tr>
    <tr>
        <td><asp:CheckBox ID="FolderCheckBox" runat="server" Text="Folder" AutoPostBack="true" OnCheckedChanged="FolderCheckBox_CheckChanged" /></td>
        <td>
            <asp:Panel ID="FolderPanel" runat="server" Enabled="false">
                <asp:RadioButton ID="RecursiveRadioButton" runat="server" GroupName="FolderScope" Text="All folders (recursive)" Checked="true" />
                <asp:RadioButton ID="FolderRadioButton" runat="server" GroupName="FolderScope" Text="This folder:" AutoPostBack="true" OnCheckedChanged="FolderRadioButton_CheckChanged" />
                <asp:TextBox ID="FolderTextBox" runat="server" Enabled="false" />
            </asp:Panel>
        </td>
    </tr>
    <tr><td colspan="2"><asp:CheckBox ID="DatesInUtcCheckBox" runat="server" Text="Dates in UTC" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="IncludeMandatoryFieldsCheckBox" runat="server" Text="Include mandatory columns" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="ExpandUserFieldCheckBox" runat="server" Text="Expand user field" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="ItemIDQueryCheckBox" runat="server" Text="Item ID query" /></td></tr>
    <tr>
        <td><asp:CheckBox ID="MeetingInstanceIDCheckBox" runat="server" Text="Meeting instance" AutoPostBack="true" OnCheckedChanged="MeetingInstanceIDCheckBox_CheckChanged" /></td>
        <td><asp:TextBox ID="MeetingInstanceIDTextBox" runat="server" Columns="5" Enabled="false" /></td>
    </tr>
    <tr><td colspan="2"><asp:CheckBox ID="AttachmentUrlsCheckBox" runat="server" Text="Include attachment URLs" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="AttachmentVersionCheckBox" runat="server" Text="Include attachment version" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="AllUserPermissionsCheckBox" runat="server" Text="Include all user permissions" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="PermissionsCheckBox" runat="server" Text="Include permissions" /></td></tr>
    <tr><td colspan="2"><asp:CheckBox ID="IndividualPropertiesCheckBox" runat="server" Text="Individual properties" /></td></tr>
    <tbody style="<%= IsCalendar ? "" : "display:none" %>">
        <tr class="cyromex-recurrence"><td colspan="2"><asp:CheckBox ID="ExpandRecurrenceCheckBox" runat="server" Text="Expand recurrence" /></td></tr>
        <tr class="cyromex-calendar">
            <td><asp:Label ID="CalendarLabel" runat="server" Text="Calendar date:" /></td>
            <td>
                <asp:RadioButton ID="CalendarTodayRadioButton" runat="server" GroupName="CalendarDate" Text="Today" />
                <asp:RadioButton ID="CalendarDateRadioButton" runat="server" GroupName="CalendarDate" Text="Date" CssClass="cyromex-dateradio" />
                <span class="cyromex-eventcalendar"><SharePoint:DateTimeControl ID="CalendarDateCalendar" runat="server" DateOnly="true" /></span>
            </td>
        </tr>
        <tr class="cyromex-calendar">
            <td><asp:Label ID="OccurrenceLabel" runat="server" Text="Occurrence:" /></td>
            <td>
                <asp:RadioButton ID="OccurenceTodayRadioButton" runat="server" GroupName="Occurrence" Text="Today" />
                <asp:RadioButton ID="OccurenceWeekRadioButton" runat="server" GroupName="Occurrence" Text="This week" />
                <asp:RadioButton ID="OccurenceMonthRadioButton" runat="server" GroupName="Occurrence" Text="This month" />
                <asp:RadioButton ID="OccurenceYearRadioButton" runat="server" GroupName="Occurrence" Text="This year" />
            </td>
        </tr>
        <tr class="cyromex-calendar"><td colspan="2"><asp:CheckBox ID="RecurrenceOrderByCheckBox" runat="server" Text="Order by recurrence" /></td></tr>
    </tbody>
</table>
