<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJStat" %>
<html>
<head runat="server"><title>学籍情况统计表</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:LinkButton ID="lbnOutCsv" runat="server" Text="导出" OnClick="lbnOutCsv_Click" /></p>
<asp:Xml ID="xmlXJStat" runat="server" TransformSource="XJStat.xslt" />
</form>
</body>
</html>
