<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserTeacherHistory" %>
<html>
<head id="Head1" runat="server"><title>离职教师</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:TextBox ID="tbKeyWord" runat="server" /><input type="hidden" id="tbKeyWord2" runat="server" />
<asp:LinkButton ID="lbnSearch" runat="server" Text="搜索" OnClick="lbnSearch_Click" /></p>
<asp:DataGrid ID="dgUserList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgUserList_ItemCommand" OnPageIndexChanged="dgUserList_PageIndexChanged">
<Columns>
<asp:BoundColumn DataField="TeacherNo" HeaderText="编号" />
<asp:BoundColumn DataField="TeacherName" HeaderText="姓名" />
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="组织"><ItemTemplate><%# Eval("OrganizationName") %><asp:Label ID="lbOrganization" runat="server" Visible="false" Text='<%# Eval("Organization_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="OutTRGroupTypeName" HeaderText="离开方式" />
<asp:BoundColumn DataField="OutDate" HeaderText="离开时间" DataFormatString="{0:yyyy-MM-dd}" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnView" runat="server" CommandName="View" Text="查看" />
<asp:LinkButton ID="lbnMove" runat="server" CommandName="Move" Text="调动记录" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
