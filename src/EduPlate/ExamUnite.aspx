<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.ExamUnite" %>
<html>
<head id="Head1" runat="server"><title>统一考试</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:DropDownList ID="ddlTerm" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTerm_SelectedIndexChanged" />
<asp:LinkButton ID="lbnHistory" runat="server" Text="历史考试" OnClick="lbnHistory_Click" />
<asp:LinkButton ID="lbnAdd" runat="server" Text="添加考试" OnClick="lbnAdd_Click" /></p>
<p><asp:Label ID="lbMessage" runat="server" Visible="false" /></p>
<asp:RadioButtonList ID="rblGradeList" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblGradeList_SelectedIndexChanged" />
<asp:DataGrid ID="dgExamList" runat="server" AutoGenerateColumns="false" OnItemCommand="dgExamList_ItemCommand">
<Columns>
<asp:TemplateColumn HeaderText="考试名称"><ItemTemplate><asp:Label ID="lbExamName" runat="server" Text='<%# Eval("ExamName") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="UExamName" HeaderText="所属统考" />
<asp:BoundColumn DataField="ExamTypeName" HeaderText="考试类型" />
<asp:BoundColumn DataField="ExamDate" HeaderText="考试日期" DataFormatString="{0:yyyy-MM-dd}" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="编辑" />
<asp:LinkButton ID="lbnSet" runat="server" CommandName="Set" Text="试卷设置" />
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除该考试吗？');" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
