<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJQuery" %>
<html>
<head runat="server"><title>学籍查询</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:DropDownList ID="ddlGrade" runat="server" />
<asp:TextBox ID="tbKeyword" runat="server" />
<asp:Button ID="btSearch" runat="server" Text="查询" OnClick="btSearch_Click" /></p>
<p><asp:Label ID="lbMessage" runat="server" Visible="false" /></p>
<table id="tableView" runat="server" visible="false"><tr><td>
<asp:DataGrid ID="dgStudent" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgStudent_ItemCommand" OnPageIndexChanged="dgStudent_PageIndexChanged">
<Columns>
<asp:BoundColumn DataField="StudentNo" HeaderText="学号" />
<asp:BoundColumn DataField="StudentName" HeaderText="姓名" />
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="班级"><ItemTemplate><%# Eval("ClassName") %>
<asp:Label ID="lbClass_ID" runat="server" Visible="false" Text='<%# Eval("Class_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="编辑"><ItemTemplate><asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="班级变动"><ItemTemplate><asp:LinkButton ID="lbnMove" runat="server" CommandName="Move" Text="班级变动" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="学籍"><ItemTemplate><asp:LinkButton ID="lbnView" runat="server" CommandName="View" Text="学籍" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="删除导入信息" />
</Columns>
</asp:DataGrid>
</td></tr></table>
</form>
</body>
</html>
