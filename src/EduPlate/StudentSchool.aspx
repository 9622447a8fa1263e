<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentSchool" %>
<html>
<head id="Head1" runat="server"><title>学生管理</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
<script type="text/javascript">
function deletePerson() {
  var all = document.getElementById('cbDeleteUser');
  return confirm(all && all.checked ? '确定删除选中的学生，以及他们和家长的账号吗？' : '确定删除选中的学生吗？');
}
</script>
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:TextBox ID="tbKeyWord" runat="server" /><input type="hidden" id="tbKeyWord2" runat="server" />
<asp:LinkButton ID="lbnSearch" runat="server" Text="搜索" OnClick="lbnSearch_Click" /></p>
<asp:DataGrid ID="dgUserList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgUserList_ItemCommand" OnPageIndexChanged="dgUserList_PageIndexChanged">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="cbDel" runat="server" />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="学号"><ItemTemplate><asp:Label ID="lbStudentNo" runat="server" Text='<%# Eval("StudentNo") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="姓名"><ItemTemplate><asp:Label ID="lbStudentName" runat="server" Text='<%# Eval("StudentName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="ChildLoginID" HeaderText="学生账号" />
<asp:TemplateColumn HeaderText="家长"><ItemTemplate><%# Eval("ParentName") %> <%# Eval("ParentLoginID") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="编辑"><ItemTemplate><asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="班级变动"><ItemTemplate><asp:LinkButton ID="lbnMove" runat="server" CommandName="Move" Text="班级变动" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="学籍"><ItemTemplate><asp:LinkButton ID="lbnXJView" runat="server" CommandName="XJView" Text="学籍" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:LinkButton ID="lbnMove" runat="server" Text="调动" OnClick="lbnMove_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加" OnClick="lbnAdd_Click" />
<asp:LinkButton ID="lbnOut" runat="server" Text="导出" OnClick="lbnOut_Click" />
<asp:LinkButton ID="lbnDelete" runat="server" Text="删除选中" OnClick="lbnDelete_Click" />
<asp:CheckBox ID="cbDeleteUser" runat="server" Text="同时删除学生和家长的账号" /></p>
</form>
</body>
</html>
