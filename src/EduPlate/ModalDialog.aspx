<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_ModalDialog" %>
<html>
<head id="Head1" runat="server"><title><%= Server.HtmlEncode(szTitle) %></title></head>
<body style="margin:0">
<iframe src="<%= Server.HtmlEncode(srcPath) %>" style="width:100%;height:100%;border:0"></iframe>
</body>
</html>
