<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_RenkeTeacher" %>
<html>
<head id="Head1" runat="server"><title>任课教师</title>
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
<asp:BoundColumn DataField="UserNo" HeaderText="编号" />
<asp:BoundColumn DataField="UserName" HeaderText="姓名" />
<asp:BoundColumn DataField="LoginID" HeaderText="登录账号" />
<asp:BoundColumn DataField="OrganizationName" HeaderText="所在组织" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="任课" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
