<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_SubjectList" %>
<html>
<head id="Head1" runat="server"><title>科目管理</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:TextBox ID="tbKeyWord" runat="server" /><input type="hidden" id="tbKeyWord2" runat="server" />
<asp:LinkButton ID="lbnSearch" runat="server" Text="搜索" OnClick="lbnSearch_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加" OnClick="lbnAdd_Click" /></p>
<asp:DataGrid ID="dgSubjectList" runat="server" AutoGenerateColumns="false" OnItemCommand="dgSubjectList_ItemCommand">
<Columns>
<asp:BoundColumn DataField="Subject_ID" HeaderText="代码" />
<asp:TemplateColumn HeaderText="名称"><ItemTemplate><asp:Label ID="lbSubjectName" runat="server" Text='<%# Eval("SubjectName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="主科"><ItemTemplate><%# (bool)Eval("IsMain") ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="QZ" HeaderText="权重" />
<asp:TemplateColumn HeaderText="课程"><ItemTemplate><a href='CourseList.aspx?MID=212&amp;ID=<%# Eval("Subject_ID") %>'>课程</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:PlaceHolder ID="phUpdate" runat="server" Visible='<%# IsUpdateRight && (IsCenter || Convert.ToInt32(Eval("Unit_ID")) != 0) %>'>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" />
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除此学科及其课程吗？');" />
</asp:PlaceHolder>
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
