<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentHistory" %>
<html>
<head id="Head1" runat="server"><title>离校学生</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<input type="hidden" id="tbVClass_ID" runat="server" />
<p><asp:TextBox ID="tbKeyWord" runat="server" /><input type="hidden" id="tbKeyWord2" runat="server" />
<asp:LinkButton ID="lbnSearch" runat="server" Text="搜索" OnClick="lbnSearch_Click" /></p>
<asp:DataGrid ID="dgUserList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgUserList_ItemCommand" OnPageIndexChanged="dgUserList_PageIndexChanged">
<Columns>
<asp:BoundColumn DataField="StudentNo" HeaderText="学号" />
<asp:TemplateColumn HeaderText="姓名"><ItemTemplate><asp:Label ID="lbStudentName" runat="server" Text='<%# Eval("StudentName") %>' />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="离校方式"><ItemTemplate><%# Eval("OutClassTypeName") %>
<asp:Label ID="lbOutClassType_ID" runat="server" Visible="false" Text='<%# Eval("OutClassType_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="EndDate" HeaderText="离校时间" />
<asp:TemplateColumn HeaderText="批量操作"><ItemTemplate><asp:CheckBox ID="cbSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnView" runat="server" CommandName="View" Text="基本信息" />
<asp:LinkButton ID="lbnMove" runat="server" CommandName="Move" Text="变动记录" />
<asp:LinkButton ID="lbnXJView" runat="server" CommandName="XJView" Text="学籍" />
<asp:LinkButton ID="lbnReIn" runat="server" CommandName="ReIn" Text="重新入校" />
<asp:LinkButton ID="lbnReSet" runat="server" CommandName="ReSet" Text="撤销离校" Visible='<%# Eval("Can").ToString() == "1" %>'
 OnClientClick="return confirm('确定撤销该学生的离校操作吗？');" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
