<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.OrgGradeClass" %>
<html>
<head id="Head1" runat="server"><title>年级班级管理</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>年级的上级组织：<asp:DropDownList ID="ddlOrgNormalList" runat="server" />
<asp:LinkButton ID="lbnSetPOrg" runat="server" Text="设定" OnClick="lbnSetPOrg_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加年级" OnClick="lbnAdd_Click" /></p>
<asp:DataList ID="dlGradeList" runat="server" OnItemDataBound="dlGradeList_ItemDataBound" OnItemCommand="dlGradeList_ItemCommand">
<ItemTemplate>
<h4><asp:LinkButton ID="lbnGradeName" runat="server" CommandName="EditGrade" Text='<%# Eval("OrganizationName") %>' />
<%# Eval("LeaderNames") %></h4>
<p>入学年份：<%# Eval("RXNF") %>　学制：<%# Eval("XZ") %>　标准学期：<%# Eval("STermName") %><%# (bool)Eval("IsLocked") ? "　(已锁定)" : "" %>
<asp:LinkButton ID="lbnEditGrade" runat="server" CommandName="EditGrade" Text="编辑" />
<asp:LinkButton ID="lbnDeleteGrade" runat="server" CommandName="DeleteGrade" Text="删除" OnClientClick="return confirm('确定删除该年级及其班级吗？');" />
<asp:LinkButton ID="lbnAddClass" runat="server" CommandName="AddClass" Text="添加班级" /></p>
<asp:DataGrid ID="dgClassList" runat="server" AutoGenerateColumns="false" OnItemCommand="dgClassList_ItemCommand">
<Columns>
<asp:BoundColumn DataField="ClassNo" HeaderText="班号" />
<asp:TemplateColumn HeaderText="班级"><ItemTemplate><asp:Label ID="lbClassName" runat="server" Text='<%# Eval("OrganizationName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="OrgTypeName" HeaderText="类型" />
<asp:TemplateColumn HeaderText="虚拟"><ItemTemplate><%# (bool)Eval("IsVirtual") ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="UnitName" HeaderText="学校" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnEditClass" runat="server" CommandName="EditClass" Text="编辑" />
<asp:LinkButton ID="lbnDeleteClass" runat="server" CommandName="DeleteClass" Text="删除" OnClientClick="return confirm('确定删除该班级吗？');" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</ItemTemplate>
</asp:DataList>
</form>
</body>
</html>
