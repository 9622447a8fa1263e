<%@ Page Language="C#" AutoEventWireup="true" Inherits="BasePlate.Default" %>
<html>
<head runat="server"><title>首页</title></head>
<body>
<form id="form1" runat="server">
<p><asp:Label ID="lbUserName" runat="server" /> <a href="Login.aspx?Action=Logout">退出</a></p>
<asp:Literal ID="ltModules" runat="server" />
</form>
</body>
</html>
