<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserEmployeeMove" %>
<html>
<head id="Head1" runat="server"><title>职工调动</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:Label ID="lbEmployeeNo" runat="server" /> <asp:Label ID="lbEmployeeName" runat="server" />
<asp:TextBox ID="tbEmployeeNo" runat="server" Visible="false" /><asp:TextBox ID="tbEmployeeName" runat="server" Visible="false" /></p>
<asp:DataGrid ID="dgEmployeeOrgList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="OrganizationName" HeaderText="部门" />
<asp:BoundColumn DataField="InOrgTypeName" HeaderText="进入方式" />
<asp:BoundColumn DataField="InDate" HeaderText="进入时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
<asp:BoundColumn DataField="OutOrgTypeName" HeaderText="离开方式" />
<asp:BoundColumn DataField="OutDate" HeaderText="离开时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
<asp:BoundColumn DataField="OutRemark" HeaderText="备注" />
</Columns>
</asp:DataGrid>
<p>离开方式：<asp:DropDownList ID="ddlOutOrgTypeList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOutOrgTypeList_SelectedIndexChanged" /></p>
<div id="divDept" runat="server">
<p>调往部门：<asp:DropDownList ID="ddlOrganizationList" runat="server" /></p>
</div>
<p>备注：<asp:TextBox ID="tbRemark" runat="server" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
