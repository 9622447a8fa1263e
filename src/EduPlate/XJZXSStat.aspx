<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJZXSStat" %>
<html>
<head runat="server"><title>在校生统计表</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:DropDownList ID="ddlSchoolType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSchoolType_SelectedIndexChanged" />
<asp:LinkButton ID="lbnOutCsv" runat="server" Text="导出" OnClick="lbnOutCsv_Click" /></p>
<asp:Xml ID="xmlZXSStat" runat="server" TransformSource="XJZXSStat.xslt" />
</form>
</body>
</html>
