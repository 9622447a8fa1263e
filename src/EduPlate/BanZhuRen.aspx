<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_BanZhuRen" %>
<html>
<head id="Head1" runat="server"><title>班主任</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>学期：<asp:DropDownList ID="ddlSTermList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSTermList_SelectedIndexChanged" /></p>
<asp:DataGrid ID="dgBanZhuRenList" runat="server" AutoGenerateColumns="false" OnItemCommand="dgBanZhuRenList_ItemCommand">
<Columns>
<asp:TemplateColumn HeaderText="班级"><ItemTemplate><asp:Label ID="lbClassName" runat="server" Text='<%# Eval("ClassName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="班主任"><ItemTemplate><asp:Label ID="lbUserName" runat="server" Text='<%# Eval("UserName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="正副"><ItemTemplate><%# (bool)Eval("IsMain") ? "正班主任" : "副班主任" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="学期"><ItemTemplate><asp:Label ID="lbSTermName" runat="server" Text='<%# Eval("STermName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="卸任" Visible='<%# IsUpdateRight && (int)Eval("STerm_ID") == CurSTermID %>' OnClientClick="return confirm('确定卸任吗？');" />
<asp:Label ID="lbClass_ID" runat="server" Visible="false" Text='<%# Eval("Class_ID") %>' />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' />
<asp:Label ID="lbSTerm_ID" runat="server" Visible="false" Text='<%# Eval("STerm_ID") %>' />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<table id="tableAdd" runat="server">
<tr><td>班级：<asp:DropDownList ID="ddlClassList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlClassList_SelectedIndexChanged" /></td>
<td><asp:RadioButtonList ID="rblMain" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="1">正班主任</asp:ListItem><asp:ListItem Value="0">副班主任</asp:ListItem></asp:RadioButtonList></td>
<td>部门：<asp:DropDownList ID="ddlDeptList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDeptList_SelectedIndexChanged" /></td>
<td>教师：<asp:DropDownList ID="ddlUserList" runat="server" /></td>
<td><asp:LinkButton ID="lbnAdd" runat="server" Text="添加班主任" OnClick="lbnAdd_Click" /></td></tr>
</table>
</form>
</body>
</html>
