<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentEdit" %>
<html>
<head id="Head1" runat="server"><title>编辑学生</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="编辑学生" /></h3>
<input type="hidden" id="tbUser_ID" runat="server" />
<table>
<tr><td>学号：</td><td><asp:TextBox ID="tbStudentNo" runat="server" />
<asp:RequiredFieldValidator ID="rfvStudentNo" runat="server" ControlToValidate="tbStudentNo" ErrorMessage="请输入学号" /></td></tr>
<tr><td>姓名：</td><td><asp:TextBox ID="tbStudentName" runat="server" />
<asp:RequiredFieldValidator ID="rfvStudentName" runat="server" ControlToValidate="tbStudentName" ErrorMessage="请输入姓名" /></td></tr>
<tr><td>统一编号：</td><td><asp:TextBox ID="tbTYBH" runat="server" /></td></tr>
<tr><td>性别：</td><td><asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>出生日期：</td><td><asp:TextBox ID="tbBirthday" runat="server" /></td></tr>
<tr><td>借读：</td><td><asp:RadioButtonList ID="rblIsJieDu" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">本市借读</asp:ListItem><asp:ListItem Value="2">外省借读</asp:ListItem></asp:RadioButtonList></td></tr>
<tr id="trZJ" runat="server"><td>在籍：</td><td><asp:RadioButtonList ID="rblIsZJ" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>学生账号：</td><td><asp:Label ID="lbChildLoginID" runat="server" Visible="false" />
<asp:DropDownList ID="ddlUserList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserList_SelectedIndexChanged" />
<asp:LinkButton ID="lbnReSet" runat="server" Text="重新选择" OnClick="lbnReSet_Click" Visible="false" CausesValidation="false" />
<asp:LinkButton ID="lbnNoLogin" runat="server" Visible="false" /> 手机：<asp:Label ID="lbChildMP" runat="server" /></td></tr>
<tr><td>家长账号：</td><td><asp:Label ID="lbParentLoginID" runat="server" Visible="false" />
<asp:DropDownList ID="ddlParent" runat="server" Visible="false" />
<asp:LinkButton ID="lbnDeleteRelate" runat="server" Text="解除关联" OnClick="lbnDeleteRelate_Click" Visible="false" CausesValidation="false" />
 手机：<asp:Label ID="lbParentMP" runat="server" /></td></tr>
</table>
<p><asp:CheckBox ID="cbEditUser" runat="server" Text="同时修改学生账号的姓名和编号" /></p>
<p><asp:Label ID="lbMessage" runat="server" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" CausesValidation="false" /></p>
</form>
</body>
</html>
