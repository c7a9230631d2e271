<%@ Control Language="C#" Inherits="CYROMEX.SharePoint.CQB2010.CONTROLTEMPLATES.CYROMEXCamlViewFieldsControl, CYROMEX.SharePoint.CQB2010" %>
<table id="viewFieldsTable" runat="server" class="ms-authoringcontrols">
    <tr>
        <th>Show</th>
        <th>Column</th>
        <th>Internal name</th>
        <th></th>
    </tr>
</table>
