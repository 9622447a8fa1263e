<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentHistoryView" %>
<html>
<head id="Head1" runat="server"><title>离校学生基本信息</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="基本信息" /></h3>
<input type="hidden" id="tbUser_ID" runat="server" />
<table>
<tr><td>学号：</td><td><asp:TextBox ID="tbStudentNo" runat="server" ReadOnly="true" /></td></tr>
<tr><td>姓名：</td><td><asp:TextBox ID="tbStudentName" runat="server" ReadOnly="true" /></td></tr>
<tr><td>统一编号：</td><td><asp:TextBox ID="tbTYBH" runat="server" ReadOnly="true" /></td></tr>
<tr><td>性别：</td><td><asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" Enabled="false">
<asp:ListItem Value="1">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>出生日期：</td><td><asp:TextBox ID="tbBirthday" runat="server" ReadOnly="true" /></td></tr>
<tr><td>借读：</td><td><asp:RadioButtonList ID="rblIsJieDu" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" Enabled="false">
<asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">本市借读</asp:ListItem><asp:ListItem Value="2">外省借读</asp:ListItem></asp:RadioButtonList></td></tr>
</table>
</form>
</body>
</html>
