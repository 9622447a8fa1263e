<%@ Page Language="C#" AutoEventWireup="true" Inherits="BasePlate.Login" %>
<html>
<head runat="server"><title>登录</title></head>
<body>
<form id="form1" runat="server">
<p>登录账号：<asp:TextBox ID="tbLoginID" runat="server" /></p>
<p>密码：<asp:TextBox ID="tbPassWord" runat="server" TextMode="Password" /></p>
<p><asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
<asp:Label ID="lbError" runat="server" ForeColor="Red" /></p>
</form>
</body>
</html>
