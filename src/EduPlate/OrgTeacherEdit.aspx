<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_OrgTeacherEdit" %>
<html>
<head id="Head1" runat="server"><title>教师组</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<table>
<tr><td>组别：</td><td><asp:RadioButtonList ID="rblType" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblType_SelectedIndexChanged">
<asp:ListItem Value="1" Selected="True">综合组</asp:ListItem><asp:ListItem Value="2">备课组</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>科目：</td><td><asp:DropDownList ID="ddlSubjectList" runat="server" Visible="false" />
<asp:CheckBoxList ID="cblSubjectList" runat="server" RepeatDirection="Horizontal" /></td></tr>
<tr><td>年级：</td><td><asp:DropDownList ID="ddlSGradeList" runat="server" Visible="false" />
<asp:RadioButtonList ID="rblIsAllSGrade" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="1" Selected="True">全部年级</asp:ListItem><asp:ListItem Value="2">所选年级</asp:ListItem></asp:RadioButtonList>
<asp:CheckBoxList ID="cblSGradeList" runat="server" RepeatDirection="Horizontal" /></td></tr>
<tr><td>名称：</td><td><asp:TextBox ID="tbOrgName" runat="server" /></td></tr>
<tr><td>类型：</td><td><asp:DropDownList ID="ddlOrgTypeList" runat="server" /></td></tr>
<tr><td>虚拟组织：</td><td><asp:RadioButtonList ID="rblIsVirtual" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr id="trLeader" runat="server"><td>组长：</td><td>
正职：<asp:Label ID="lbLeaderName" runat="server" />
<asp:LinkButton ID="lbnSetLeader" runat="server" Text="设定" OnClick="lbnSetLeader_Click" />
<asp:LinkButton ID="lbnLeave" runat="server" Text="卸任" OnClick="lbnLeave_Click" /><br />
副职：<asp:Label ID="lbLeaderName2" runat="server" />
<asp:LinkButton ID="lbnSetLeader2" runat="server" Text="设定" OnClick="lbnSetLeader2_Click" />
<asp:LinkButton ID="lbnLeave2" runat="server" Text="卸任" OnClick="lbnLeave2_Click" />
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
