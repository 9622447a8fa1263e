<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserTeacherHistoryView" %>
<html>
<head id="Head1" runat="server"><title>离职教师</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>编号：<asp:TextBox ID="tbTeacherNo" runat="server" ReadOnly="true" /></p>
<p>姓名：<asp:TextBox ID="tbTeacherName" runat="server" ReadOnly="true" /></p>
<p>性别：<asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" Enabled="false">
<asp:ListItem Value="1">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></p>
<p>职务：<asp:TextBox ID="tbTitle" runat="server" ReadOnly="true" /></p>
<p>任教年级：<asp:TextBox ID="tbSGradeName" runat="server" ReadOnly="true" /></p>
<p>任教学科：<asp:TextBox ID="tbSubjectName" runat="server" ReadOnly="true" /></p>
</form>
</body>
</html>
