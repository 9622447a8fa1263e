<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJSpecialStudentStat" %>
<html>
<head runat="server"><title>补充统计表</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<asp:Xml ID="xmlSpecialStudentStat" runat="server" TransformSource="XJSpecialStudentStat.xslt" />
</form>
</body>
</html>
