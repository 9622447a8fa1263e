<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_TermManage" %>
<html>
<head id="Head1" runat="server"><title>学期管理</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<asp:DataGrid ID="dgTermList" runat="server" AutoGenerateColumns="false" OnItemCommand="dgTermList_ItemCommand">
<Columns>
<asp:BoundColumn DataField="Term_ID" HeaderText="编号" />
<asp:TemplateColumn HeaderText="学期"><ItemTemplate><asp:Label ID="lbTermName" runat="server" Text='<%# Eval("TermName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="BeginDate" HeaderText="开始日期" DataFormatString="{0:yyyy-MM-dd}" />
<asp:BoundColumn DataField="EndDate" HeaderText="结束日期" DataFormatString="{0:yyyy-MM-dd}" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" Visible='<%# IsUpdateRight %>' OnClientClick="return confirm('确定删除吗？');" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p>学期模板：<asp:DropDownList ID="ddlTermTempletList" runat="server" />
名称：<asp:TextBox ID="tbTermName" runat="server" />
开始日期：<asp:TextBox ID="tbBeginDate" runat="server" />
结束日期：<asp:TextBox ID="tbEndDate" runat="server" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加" OnClick="lbnAdd_Click" /></p>
</form>
</body>
</html>
