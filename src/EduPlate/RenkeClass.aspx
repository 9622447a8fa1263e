<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_RenkeClass" %>
<html>
<head id="Head1" runat="server"><title>班级任课</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>班级：<asp:Label ID="lbFullClassName" runat="server" />
学期：<asp:DropDownList ID="ddlSTermList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSTermList_SelectedIndexChanged" /></p>
<asp:DataGrid ID="dgCCTList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgCCTList_ItemCommand" OnPageIndexChanged="dgCCTList_PageIndexChanged">
<Columns>
<asp:TemplateColumn HeaderText="课程"><ItemTemplate><asp:Label ID="lbCourseName" runat="server" Text='<%# Eval("CourseName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="教师"><ItemTemplate><asp:Label ID="lbUserName" runat="server" Text='<%# Eval("UserName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="STermName" HeaderText="学期" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" Visible='<%# IsUpdateRight && (int)Eval("STerm_ID") == CurSTermID %>' OnClientClick="return confirm('确定删除吗？');" />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' />
<asp:Label ID="lbCourse_ID" runat="server" Visible="false" Text='<%# Eval("Course_ID") %>' />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<table id="tableAdd" runat="server">
<tr><td>课程：<asp:DropDownList ID="ddlCourseList" runat="server" /></td>
<td>部门：<asp:DropDownList ID="ddlDeptList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDeptList_SelectedIndexChanged" /></td>
<td>教师：<asp:DropDownList ID="ddlUserList" runat="server" /></td>
<td><asp:LinkButton ID="lbnAdd" runat="server" Text="添加任课" OnClick="lbnAdd_Click" /></td></tr>
</table>
</form>
</body>
</html>
