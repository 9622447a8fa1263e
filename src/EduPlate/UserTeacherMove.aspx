<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserTeacherMove" %>
<html>
<head id="Head1" runat="server"><title>教师异动</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:Label ID="lbTeacherNo" runat="server" /> <asp:Label ID="lbTeacherName" runat="server" />
<asp:TextBox ID="tbTeacherNo" runat="server" Visible="false" /><asp:TextBox ID="tbTeacherName" runat="server" Visible="false" /></p>
<asp:DataGrid ID="dgTeacherOrgList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="OrganizationName" HeaderText="组织" />
<asp:BoundColumn DataField="InTRGroupTypeName" HeaderText="进入方式" />
<asp:BoundColumn DataField="InDate" HeaderText="进入时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
<asp:BoundColumn DataField="OutTRGroupTypeName" HeaderText="离开方式" />
<asp:BoundColumn DataField="OutDate" HeaderText="离开时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
<asp:BoundColumn DataField="OutRemark" HeaderText="备注" />
</Columns>
</asp:DataGrid>
<p>离开方式：<asp:DropDownList ID="ddlOutTRGroupTypeList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOutTRGroupTypeList_SelectedIndexChanged" /></p>
<div id="divDept" runat="server">
<p>调往组织：<asp:DropDownList ID="ddlOrganizationList" runat="server" /></p>
</div>
<p>备注：<asp:TextBox ID="tbRemark" runat="server" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
