<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserEmployeeHistoryView" %>
<html>
<head id="Head1" runat="server"><title>离职职工</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>编号：<asp:TextBox ID="tbEmployeeNo" runat="server" ReadOnly="true" /></p>
<p>姓名：<asp:TextBox ID="tbEmployeeName" runat="server" ReadOnly="true" /></p>
<p>性别：<asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" Enabled="false">
<asp:ListItem Value="1">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></p>
</form>
</body>
</html>
