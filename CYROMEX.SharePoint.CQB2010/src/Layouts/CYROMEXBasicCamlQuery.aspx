<%@ Page Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.Layouts.CYROMEXBasicCamlQuery, CYROMEX.SharePoint.CQB2010" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<%@ Register TagPrefix="CYROMEX" TagName="ViewFields" Src="~/_controltemplates/CYROMEXCamlViewFieldsControl.ascx" %>
<%@ Register TagPrefix="CYROMEX" TagName="Sort" Src="~/_controltemplates/CYROMEXCamlSortControl.ascx" %>
<%@ Register TagPrefix="CYROMEX" TagName="Where" Src="~/_controltemplates/CYROMEXCamlWhereControl.ascx" %>
<%@ Register TagPrefix="CYROMEX" TagName="QueryOptions" Src="~/_controltemplates/CYROMEXCamlQueryOptionsControl.ascx" %>
<%@ Register TagPrefix="CYROMEX" TagName="Result" Src="~/_controltemplates/CYROMEXCamlResultControl.ascx" %>
<html>
<head runat="server">
    <title>Basic CAML Query</title>
    <script type="text/javascript">
        function SetDisabled(selector, disabled) {
            var inputs = document.querySelectorAll(selector);
            for (var i = 0; i < inputs.length; i++) {
                inputs[i].disabled = disabled;
            }
        }

        function DisableFilterControls() {
            SetDisabled('.cyromex-filter input, .cyromex-filter select', true);
        }

        function EnableFilterControls() {
            SetDisabled('.cyromex-filter input, .cyromex-filter select', false);
            DisableAddToDateControls();
        }

        function OrderByDropDown_change(n) {
            SetDisabled('.cyromex-sort' + n + ' input', document.querySelector('.cyromex-sort' + n + ' select').value == 'None');
        }

        function ShowCalendarRow() {
            var rows = document.querySelectorAll('.cyromex-calendar');
            for (var i = 0; i < rows.length; i++) {
                rows[i].style.display = document.querySelector('.cyromex-recurrence input').checked ? '' : 'none';
            }
        }

        function ShowEventCalendar() {
            var dateRadio = document.querySelector('.cyromex-dateradio input');
            document.querySelector('.cyromex-eventcalendar').style.display = dateRadio.checked ? '' : 'none';
        }

        function ShowCalendar() {
            var dates = document.querySelectorAll('.cyromex-date');
            for (var i = 0; i < dates.length; i++) {
                var fixedRadio = dates[i].querySelector('.cyromex-fixedradio input');
                dates[i].querySelector('.cyromex-fixeddate').style.display = fixedRadio.checked ? '' : 'none';
            }
        }

        function HideCalendar() {
            ShowCalendar();
        }

        function DisableAddToDateControls() {
            var dates = document.querySelectorAll('.cyromex-date');
            for (var i = 0; i < dates.length; i++) {
                var checked = dates[i].querySelector('.cyromex-addcheck input').checked;
                var controls = dates[i].querySelectorAll('.cyromex-addtodate input, .cyromex-addtodate select');
                for (var j = 0; j < controls.length; j++) {
                    controls[j].disabled = !checked;
                }
            }
        }
    </script>
</head>
<body>
    <form id="BasicCamlQueryForm" runat="server">
        <asp:SiteMapPath ID="Breadcrumb" runat="server" SiteMapProvider="SPXmlContentMapProvider" />
        <h2><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="Basic CAML Query" /></h2>
        <p>
            <asp:Button ID="TopPreviewButton" runat="server" Text="Preview" OnClick="PreviewButton_Click" CausesValidation="false" />
            <asp:Button ID="TopSaveButton" runat="server" Text="Save" OnClick="SaveButton_Click" ValidationGroup="Save" />
            <asp:Button ID="TopCancelButton" runat="server" Text="Cancel" OnClick="CancelButton_Click" CausesValidation="false" />
        </p>
        <h3>Name</h3>
        <asp:TextBox ID="NameTextBox" runat="server" />
        <asp:RequiredFieldValidator ID="NameRfv" runat="server" ControlToValidate="NameTextBox" ValidationGroup="Save" ErrorMessage="You must give the query a name." />
        <h3>Refer to the columns</h3>
        <asp:RadioButton ID="ByNameRadioButton" runat="server" GroupName="FieldRef" Text="By name" Checked="true" OnCheckedChanged="FieldRefRadioButton_CheckedChanged" />
        <asp:RadioButton ID="ByIDRadioButton" runat="server" GroupName="FieldRef" Text="By ID" OnCheckedChanged="FieldRefRadioButton_CheckedChanged" />
        <h3>Columns</h3>
        <CYROMEX:ViewFields ID="ViewFieldsControl1" runat="server" />
        <h3>Sort</h3>
        <CYROMEX:Sort ID="OrderByControl1" runat="server" />
        <h3>Filter</h3>
        <CYROMEX:Where ID="WhereControl1" runat="server" />
        <h3>Query options</h3>
        <CYROMEX:QueryOptions ID="QueryOptionsControl1" runat="server" />
        <input type="hidden" id="QueryField" runat="server" />
        <p>
            <asp:Button ID="PreviewButton" runat="server" Text="Preview" OnClick="PreviewButton_Click" CausesValidation="false" />
            <asp:Button ID="SaveButton" runat="server" Text="Save" OnClick="SaveButton_Click" ValidationGroup="Save" />
            <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClick="CancelButton_Click" CausesValidation="false" />
        </p>
        <h3>Preview</h3>
        <CYROMEX:Result ID="ResultControl1" runat="server" />
        <script type="text/javascript">
            ShowCalendar();
            DisableAddToDateControls();
            ShowCalendarRow();
            ShowEventCalendar();
            OrderByDropDown_change('1');
            OrderByDropDown_change('2');
            if (document.getElementById('<%= WhereControl1.NoFilterId %>').checked) {
                DisableFilterControls();
            }
        </script>
    </form>
</body>
</html>
