<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.CenterStudentSchool" %>
<html>
<head id="Head1" runat="server"><title>全区学生</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>学校：<asp:DropDownList ID="ddlUnitList" runat="server" />
<asp:TextBox ID="tbKeyWord" runat="server" /><input type="hidden" id="tbKeyWord2" runat="server" />
<asp:LinkButton ID="lbnSearch" runat="server" Text="搜索" OnClick="lbnSearch_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加" OnClick="lbnAdd_Click" />
<asp:LinkButton ID="lbnOut" runat="server" Text="导出" OnClick="lbnOut_Click" /></p>
<asp:DataGrid ID="dgUserList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgUserList_ItemCommand" OnPageIndexChanged="dgUserList_PageIndexChanged">
<Columns>
<asp:TemplateColumn HeaderText="学号"><ItemTemplate><asp:Label ID="lbStudentNo" runat="server" Text='<%# Eval("StudentNo") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="姓名"><ItemTemplate><asp:Label ID="lbStudentName" runat="server" Text='<%# Eval("StudentName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="班级"><ItemTemplate><%# Eval("ClassName") %>
<asp:Label ID="lbClass_ID" runat="server" Visible="false" Text='<%# Eval("Class_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="ChildLoginID" HeaderText="学生账号" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" />
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除吗？');" />
<asp:CheckBox ID="cbDelUser" runat="server" Text="同时删除学生和家长的账号" Visible='<%# Eval("User_ID").ToString().Length > 0 %>' />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
