<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UpTerm" %>
<html>
<head id="Head1" runat="server"><title>升学期</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<asp:DataGrid ID="dgGradeList" runat="server" AutoGenerateColumns="false" OnItemCommand="dgGradeList_ItemCommand">
<Columns>
<asp:TemplateColumn HeaderText="年级"><ItemTemplate><asp:Label ID="lbGradeName" runat="server" Text='<%# Eval("GradeName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="RXNF" HeaderText="入学年份" />
<asp:BoundColumn DataField="STermName" HeaderText="当前学期" />
<asp:BoundColumn DataField="NextSTermName" HeaderText="下一学期" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnUpGrade" runat="server" CommandName="UpGrade" Text="升学期" Visible='<%# IsUpdateRight %>' OnClientClick="return confirm('确定为该年级升学期吗？');" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:CheckBox ID="cbCCTUpTerm" runat="server" Text="同时把任课安排带到下一学期" />
<asp:LinkButton ID="lbnAllUpGrade" runat="server" Text="全部升学期" OnClick="lbnAllUpGrade_Click" OnClientClick="return confirm('确定为所有年级升学期吗？');" /></p>
<p><asp:Label ID="lbMSG" runat="server" /></p>
</form>
</body>
</html>
