<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJClassStat" %>
<html>
<head runat="server"><title>教学班数、班额情况表</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:LinkButton ID="lbnOutCsv" runat="server" Text="导出" OnClick="lbnOutCsv_Click" /></p>
<asp:Xml ID="xmlClassStat" runat="server" TransformSource="XJClassStat.xslt" />
</form>
</body>
</html>
