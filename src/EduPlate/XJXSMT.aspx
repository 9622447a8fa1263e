<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJXSMT" %>
<html>
<head runat="server"><title>班级学生名条</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>年级：<asp:DropDownList ID="ddlGrade" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrade_SelectedIndexChanged" />
班级：<asp:DropDownList ID="ddlClass" runat="server" />
<asp:LinkButton ID="lbnView" runat="server" Text="查看" OnClick="lbnView_Click" />
<asp:LinkButton ID="lbnOutCsv" runat="server" Text="导出" OnClick="lbnOutCsv_Click" /></p>
<asp:DataGrid ID="dgStudent" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="Num" HeaderText="编号" />
<asp:BoundColumn DataField="StudentName" HeaderText="姓名" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
