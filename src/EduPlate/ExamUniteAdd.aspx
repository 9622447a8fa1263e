<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.ExamUniteAdd" %>
<html>
<head id="Head1" runat="server"><title>添加考试</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="添加考试" /></h3>
<p>考试名称：<asp:TextBox ID="tbExamName" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbExamName" ErrorMessage="请输入考试名称" /></p>
<p>考试类型：<asp:DropDownList ID="ddlExamTypeList" runat="server" /></p>
<p>考试日期：<input type="text" id="tbExamDate" runat="server" /></p>
<p>成绩录入：<input type="radio" id="cbInput1" name="Input" runat="server" checked />分数
<input type="radio" id="cbInput2" name="Input" runat="server" />等级</p>
<p>成绩输出：<input type="radio" id="cbOut1" name="Out" runat="server" checked />分数
<input type="radio" id="cbOut2" name="Out" runat="server" />等级
<input type="radio" id="cbOut3" name="Out" runat="server" />分数和等级</p>
<p>参考年级：</p>
<asp:DataList ID="dlGradeList" runat="server" OnItemDataBound="dlGradeList_ItemDataBound">
<ItemTemplate>
<p><input type="checkbox" id="cbGrade" runat="server" checked /><%# Eval("FullGradeName") %>
<asp:TextBox ID="tbSTerm_ID" runat="server" Visible="false" Text='<%# Eval("STerm_ID") %>' /></p>
<asp:DataList ID="dlCourseList" runat="server" RepeatDirection="Horizontal">
<ItemTemplate><%# Eval("CourseName") %>
<asp:CheckBox ID="cbCA" runat="server" Text="成绩表" /><asp:CheckBox ID="cbOM" runat="server" Text="网上阅卷" /></ItemTemplate>
</asp:DataList>
</ItemTemplate>
</asp:DataList>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
