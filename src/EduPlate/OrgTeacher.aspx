<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_OrgTeacher" %>
<html>
<head id="Head1" runat="server"><title>教研组管理</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>教师组的上级组织：<asp:DropDownList ID="ddlOrgNormalList" runat="server" />
<asp:LinkButton ID="lbnSetPOrg" runat="server" Text="设定" OnClick="lbnSetPOrg_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加" OnClick="lbnAdd_Click" /></p>
<asp:DataGrid ID="dgOrgList" runat="server" AutoGenerateColumns="false" OnItemCommand="dgOrgList_ItemCommand" OnPreRender="dgOrgList_PreRender">
<Columns>
<asp:TemplateColumn HeaderText="名称"><ItemTemplate><asp:Label ID="lbOrgName" runat="server" Text='<%# Eval("OrganizationName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="OrgTypeName" HeaderText="类型" />
<asp:BoundColumn DataField="SubjectNames" HeaderText="科目" />
<asp:BoundColumn DataField="SGradeNames" HeaderText="年级" />
<asp:BoundColumn DataField="LeaderNames" HeaderText="组长" />
<asp:TemplateColumn HeaderText="虚拟"><ItemTemplate><%# (bool)Eval("IsVirtual") ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" />
<asp:LinkButton ID="lbnDetach" runat="server" CommandName="Detach" Text="分离" OnClientClick="return confirm('确定分离吗？');" />
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除吗？');" />
<asp:LinkButton ID="lbnMoveUp" runat="server" CommandName="MoveUp" Text="上移" />
<asp:LinkButton ID="lbnMoveDown" runat="server" CommandName="MoveDown" Text="下移" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
