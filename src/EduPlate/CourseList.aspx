<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_CourseList" %>
<html>
<head id="Head1" runat="server"><title>课程管理</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:TextBox ID="tbKeyWord" runat="server" /><input type="hidden" id="tbKeyWord2" runat="server" />
<asp:LinkButton ID="lbnSearch" runat="server" Text="搜索" OnClick="lbnSearch_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加" OnClick="lbnAdd_Click" /></p>
<asp:DataGrid ID="dgCourseList" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnItemCommand="dgCourseList_ItemCommand" OnPageIndexChanged="dgCourseList_PageIndexChanged">
<Columns>
<asp:TemplateColumn HeaderText="课程"><ItemTemplate><asp:Label ID="lbCourseName" runat="server" Text='<%# Eval("CourseName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="SubjectName" HeaderText="学科" />
<asp:BoundColumn DataField="STermName" HeaderText="学期" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:PlaceHolder ID="phUpdate" runat="server" Visible='<%# IsUpdateRight && (IsCenter || Convert.ToInt32(Eval("Unit_ID")) != 0) %>'>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" />
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除吗？');" />
</asp:PlaceHolder>
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
