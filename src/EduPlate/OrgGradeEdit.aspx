<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_OrgGradeEdit" %>
<html>
<head id="Head1" runat="server"><title>年级</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<table>
<tr><td>入学年份：</td><td><asp:TextBox ID="tbRXNF" runat="server" /></td></tr>
<tr><td>年级名称：</td><td><asp:TextBox ID="tbGradeName" runat="server" /></td></tr>
<tr><td>类型：</td><td><asp:DropDownList ID="ddlOrgTypeList" runat="server" /></td></tr>
<tr><td>标准学期：</td><td><asp:DropDownList ID="ddlSTermList" runat="server" /></td></tr>
<tr><td>学制：</td><td><asp:TextBox ID="tbXZ" runat="server" />年</td></tr>
<tr id="trClassCount" runat="server"><td>班级数：</td><td><asp:TextBox ID="tbClassCount" runat="server" /></td></tr>
<tr id="trLeader" runat="server"><td>年级组长：</td><td>
正职：<asp:Label ID="lbLeaderName" runat="server" />
<asp:LinkButton ID="lbnSetLeader" runat="server" Text="设定" OnClick="lbnSetLeader_Click" />
<asp:LinkButton ID="lbnLeave" runat="server" Text="离任" OnClick="lbnLeave_Click" /><br />
副职：<asp:Label ID="lbLeaderName2" runat="server" />
<asp:LinkButton ID="lbnSetLeader2" runat="server" Text="设定" OnClick="lbnSetLeader2_Click" />
<asp:LinkButton ID="lbnLeave2" runat="server" Text="离任" OnClick="lbnLeave2_Click" />
</td></tr>
</table>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
<table id="tableAdd" runat="server" visible="false">
<tr><td>部门：<asp:DropDownList ID="ddlDeptList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDeptList_SelectedIndexChanged" /></td>
<td>教师：<asp:DropDownList ID="ddlUserList" runat="server" /></td>
<td><input type="hidden" id="hdIsMain" runat="server" />
<asp:LinkButton ID="lbnAdd" runat="server" OnClick="lbnAdd_Click" /></td></tr>
</table>
</form>
</body>
</html>
