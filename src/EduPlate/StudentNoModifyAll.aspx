<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.StudentNoModifyAll" %>
<html>
<head id="Head1" runat="server"><title>更改全年级学号</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>学号的第一个字符改为：<asp:TextBox ID="tbPrefix" runat="server" />
<asp:Label ID="lbErrorMessage" runat="server" /></p>
<p><asp:LinkButton ID="lbnOK" runat="server" Text="确定" OnClick="lbnOK_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
</form>
</body>
</html>
