<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentMove" %>
<html>
<head id="Head1" runat="server"><title>学生调动</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="学生调动" /></h3>
<table>
<tr><td>方式：</td><td><asp:DropDownList ID="ddlTypeList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTypeList_SelectedIndexChanged" />
<span id="spanClassList" runat="server">调往：<asp:DropDownList ID="ddlGrade" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrade_SelectedIndexChanged" />
<asp:DropDownList ID="ddlClassList" runat="server" /></span></td></tr>
<tr><td>学生：</td><td><asp:CheckBoxList ID="cblStudentList" runat="server" RepeatColumns="5" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="cbEditUser" runat="server" Text="同时调动学生和家长的账号" /></td></tr>
<tr id="trZJ" runat="server"><td></td><td><asp:CheckBox ID="cbZJ" runat="server" Text="同时转出学籍" /></td></tr>
<tr><td>备注：</td><td><asp:TextBox ID="tbRemark" runat="server" /></td></tr>
</table>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
</form>
</body>
</html>
