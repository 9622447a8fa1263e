<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.StudentHistoryReIn" %>
<html>
<head runat="server"><title>重新入校</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="重新入校" /></h3>
<input type="hidden" id="tbUser_ID" runat="server" />
<table>
<tr><td>学号：</td><td><asp:TextBox ID="tbStudentNo" runat="server" />
<asp:LinkButton ID="lbnCheck" runat="server" Text="检查学号" OnClick="lbnCheck_Click" /> <asp:Label ID="lbMessage" runat="server" /></td></tr>
<tr><td>姓名：</td><td><asp:TextBox ID="tbStudentName" runat="server" /></td></tr>
<tr><td>统一编号：</td><td><asp:TextBox ID="tbTYBH" runat="server" /></td></tr>
<tr><td>性别：</td><td><asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>出生日期：</td><td><asp:TextBox ID="tbBirthday" runat="server" /></td></tr>
<tr><td>借读：</td><td><asp:RadioButtonList ID="rblIsJieDu" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">本市借读</asp:ListItem><asp:ListItem Value="2">外省借读</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>年级：</td><td><asp:DropDownList ID="ddlGrade" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrade_SelectedIndexChanged" /></td></tr>
<tr><td>班级：</td><td><asp:DropDownList ID="ddlClass" runat="server" /></td></tr>
</table>
<p><asp:CheckBox ID="cbEditUser" runat="server" Text="同时恢复学生和家长的账号" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></p>
</form>
</body>
</html>
