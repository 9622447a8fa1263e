<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_CourseEdit" %>
<html>
<head id="Head1" runat="server"><title>课程</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>名称：<asp:TextBox ID="tbCourseName" runat="server" />
<asp:RequiredFieldValidator ID="rfvCourseName" runat="server" ControlToValidate="tbCourseName" ErrorMessage="请输入课程名称" /></p>
<p>学科：<asp:DropDownList ID="ddlSubjectList" runat="server" /></p>
<p>学期：<asp:DropDownList ID="ddlSTermList" runat="server" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
