<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserTeacher" %>
<html>
<head id="Head1" runat="server"><title>教师管理</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:TextBox ID="tbKeyWord" runat="server" /><input type="hidden" id="tbKeyWord2" runat="server" />
<asp:CheckBox ID="cbListChild" runat="server" Text="含下级组织" /><asp:CheckBox ID="cbListChild2" runat="server" Visible="false" />
<asp:LinkButton ID="lbnSearch" runat="server" Text="搜索" OnClick="lbnSearch_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加" OnClick="lbnAdd_Click" /></p>
<asp:DataGrid ID="dgUserList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgUserList_ItemCommand" OnPageIndexChanged="dgUserList_PageIndexChanged">
<Columns>
<asp:TemplateColumn HeaderText="编号"><ItemTemplate><asp:Label ID="lbTeacherNo" runat="server" Text='<%# Eval("TeacherNo") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="姓名"><ItemTemplate><asp:Label ID="lbTeacherName" runat="server" Text='<%# Eval("TeacherName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Title" HeaderText="职务" />
<asp:BoundColumn DataField="SubjectName" HeaderText="任教学科" />
<asp:BoundColumn DataField="SGradeName" HeaderText="任教年级" />
<asp:BoundColumn DataField="LoginID" HeaderText="登录账号" />
<asp:BoundColumn DataField="OrganizationName" HeaderText="所在组织" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" />
<asp:LinkButton ID="lbnMove" runat="server" CommandName="Move" Text="异动" />
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除吗？');" />
<asp:CheckBox ID="cbDelUser" runat="server" Text="同时删除账号" Visible='<%# (int)Eval("User_ID") > 0 %>' />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
