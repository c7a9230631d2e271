<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlWhereDateControl, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<span class="cyromex-date">
    <asp:RadioButton ID="TodayRadioButton" runat="server" GroupName="DateType" Text="Today" Checked="true" />
    <asp:RadioButton ID="NowRadioButton" runat="server" GroupName="DateType" Text="Now" />
    <asp:RadioButton ID="FixedDateRadioButton" runat="server" GroupName="DateType" Text="Date" CssClass="cyromex-fixedradio" />
    <span class="cyromex-fixeddate"><SharePoint:DateTimeControl ID="FixedDateCalendar" runat="server" /></span>
    <asp:CheckBox ID="AddToDateCheckBox" runat="server" Text="Add" CssClass="cyromex-addcheck" />
    <span class="cyromex-addtodate">
        <asp:DropDownList ID="PeriodSignDropDown" runat="server" />
        <asp:TextBox ID="NumberOfPeriodsTextBox" runat="server" Columns="3" />
        <asp:DropDownList ID="PeriodTypeDropDown" runat="server" />
    </span>
</span>
