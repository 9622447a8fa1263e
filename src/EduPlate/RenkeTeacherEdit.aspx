<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_RenkeTeacherEdit" %>
<html>
<head id="Head1" runat="server"><title>教师任课</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:Label ID="lbLoginID" runat="server" /> <asp:Label ID="lbUserName" runat="server" />
<asp:TextBox ID="tbLoginID" runat="server" Visible="false" /><asp:TextBox ID="tbUserName" runat="server" Visible="false" /></p>
<asp:DataGrid ID="dgCCTList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgCCTList_ItemCommand" OnPageIndexChanged="dgCCTList_PageIndexChanged">
<Columns>
<asp:TemplateColumn HeaderText="班级"><ItemTemplate><asp:Label ID="lbClassName" runat="server" Text='<%# Eval("ClassName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="课程"><ItemTemplate><asp:Label ID="lbCourseName" runat="server" Text='<%# Eval("CourseName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="STermName" HeaderText="学期" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" Visible='<%# IsUpdateRight %>' OnClientClick="return confirm('确定删除吗？');" />
<asp:Label ID="lbClass_ID" runat="server" Visible="false" Text='<%# Eval("Class_ID") %>' />
<asp:Label ID="lbCourse_ID" runat="server" Visible="false" Text='<%# Eval("Course_ID") %>' />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>年级：<asp:DropDownList ID="ddlGradeList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGradeList_SelectedIndexChanged" />
班级：<asp:DropDownList ID="ddlClassList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClassList_SelectedIndexChanged" />
课程：<asp:DropDownList ID="ddlCourseList" runat="server" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加任课" OnClick="lbnAdd_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
</form>
</body>
</html>
