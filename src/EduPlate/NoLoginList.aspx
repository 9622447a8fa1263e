<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.NoLoginList" %>
<html>
<head><title>未登录学生</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="从未登录的学生" /></h3>
<asp:HyperLink ID="hlAll" runat="server" />
<asp:DataList ID="dlGrade" runat="server" OnItemDataBound="dlGrade_ItemDataBound">
<ItemTemplate>
<a href='NoLoginList.aspx<%# Url %>&amp;ID=<%# Eval("Organization_ID") %>'><%# Eval("OrganizationName") %></a>
未登录：<%# Eval("NoLoginCount") %>人
<asp:DataList ID="dlClass" runat="server" RepeatDirection="Horizontal">
<ItemTemplate><a href='NoLoginList.aspx<%# Url %>&amp;ID=<%# Eval("Organization_ID") %>'><%# Eval("OrganizationName") %></a>(<%# Eval("NoLoginCount") %>)</ItemTemplate>
</asp:DataList>
</ItemTemplate>
</asp:DataList>
<asp:DataGrid ID="dgList" runat="server" Visible="false" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="StudentName" HeaderText="姓名" />
<asp:BoundColumn DataField="ClassName" HeaderText="班级" />
<asp:BoundColumn DataField="StudentNo" HeaderText="学号" />
<asp:BoundColumn DataField="LoginID" HeaderText="账号" />
</Columns>
</asp:DataGrid>
<p><asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
</form>
</body>
</html>
