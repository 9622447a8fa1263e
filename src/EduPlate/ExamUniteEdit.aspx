<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.ExamUniteEdit" %>
<html>
<head id="Head1" runat="server"><title>编辑考试</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="编辑考试" /></h3>
<p>考试名称：<asp:TextBox ID="tbExamName" runat="server" /></p>
<p>考试类型：<asp:DropDownList ID="ddlExamTypeList" runat="server" /></p>
<p>考试日期：<input type="text" id="tbExamDate" runat="server" /><img id="tbExamDate_pic" runat="server" src="" alt="日期" /></p>
<p>参考年级：</p>
<asp:DataList ID="dlGradeList" runat="server" OnItemDataBound="dlGradeList_ItemDataBound">
<ItemTemplate>
<p><input type="checkbox" id="cbGrade" runat="server" checked='<%# int.Parse(Eval("Exams_ID").ToString()) > 0 %>' /><%# Eval("OrganizationName") %>（<%# Eval("MinGradeName") %>）
<asp:TextBox ID="tbExams_ID" runat="server" Visible="false" Text='<%# Eval("Exams_ID") %>' />
<asp:TextBox ID="tbSTerm_ID" runat="server" Visible="false" Text='<%# Eval("STerm_ID2") %>' /></p>
<asp:DataList ID="dlCourseList" runat="server" RepeatDirection="Horizontal">
<ItemTemplate><%# Eval("CourseName") %>
<asp:CheckBox ID="cbCA" runat="server" Text="成绩表" /><asp:CheckBox ID="cbOM" runat="server" Text="网上阅卷" /></ItemTemplate>
</asp:DataList>
</ItemTemplate>
</asp:DataList>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
</form>
</body>
</html>
