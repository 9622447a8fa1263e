<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentAdd" %>
<html>
<head id="Head1" runat="server"><title>添加学生</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<table>
<tr id="trClass" runat="server"><td>班级：</td><td><asp:DropDownList ID="ddlClass" runat="server" /></td></tr>
<tr><td>学号：</td><td><asp:TextBox ID="tbStudentNo" runat="server" /></td></tr>
<tr><td>姓名：</td><td><asp:TextBox ID="tbStudentName" runat="server" /></td></tr>
<tr><td>统一编号：</td><td><asp:TextBox ID="tbTYBH" runat="server" /></td></tr>
<tr><td>性别：</td><td><asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>出生日期：</td><td><asp:TextBox ID="tbBirthday" runat="server" />（如 2010-09-01）</td></tr>
<tr><td>借读：</td><td><asp:RadioButtonList ID="rblIsJieDu" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">本市借读</asp:ListItem><asp:ListItem Value="2">外省借读</asp:ListItem></asp:RadioButtonList></td></tr>
<tr id="trZJ" runat="server"><td>在籍：</td><td><asp:RadioButtonList ID="rblIsZJ" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>入班方式：</td><td><asp:DropDownList ID="ddlInClassType" runat="server" /></td></tr>
</table>
<p><asp:Label ID="lbError" runat="server" Visible="false" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
</form>
</body>
</html>
