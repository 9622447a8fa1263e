<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.StudentUserGenerate" %>
<html>
<head><title>学生账号生成</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="学生账号生成" /></h3>
<table>
<tr><td>年级：</td><td><asp:DropDownList ID="ddlGrade" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrade_SelectedIndexChanged" />
班级：<asp:DropDownList ID="ddlClass" runat="server" /></td></tr>
<tr><td>默认密码：</td><td><asp:TextBox ID="tbMM" runat="server" /></td></tr>
<tr><td>账号取自：</td><td><asp:DropDownList ID="ddlNo" runat="server">
<asp:ListItem Value="StudentNo" Text="入学年份和学号" /><asp:ListItem Value="TYBH" Text="统一编号" /></asp:DropDownList>
的第<asp:TextBox ID="tbBegin" runat="server" Columns="3" />位到第<asp:TextBox ID="tbEnd" runat="server" Columns="3" />位
<input type="hidden" id="tbStudentNo" runat="server" /><input type="hidden" id="tbTYBH" runat="server" /></td></tr>
<tr><td>学生账号前缀：</td><td><asp:TextBox ID="tbStudentUnitID" runat="server" /> 例：<asp:Label ID="lbExample" runat="server" />
<asp:CheckBox ID="cbResetStudent" runat="server" Text="重置已有账号" />
<asp:LinkButton ID="lbnStudent" runat="server" Text="生成学生账号" OnClick="lbnStudent_Click" /></td></tr>
<tr id="trParent" runat="server" visible="false"><td>家长账号前缀：</td><td><asp:TextBox ID="tbParentUnitID" runat="server" /> 例：<asp:Label ID="lbExampleP" runat="server" />
<asp:CheckBox ID="cbResetParent" runat="server" Text="重置已有账号" />
<asp:LinkButton ID="lbnParent" runat="server" Text="生成家长账号" OnClick="lbnParent_Click" /></td></tr>
</table>
<p><asp:LinkButton ID="lbnNoLogin" runat="server" Text="未登录学生" OnClick="lbnNoLogin_Click" /></p>
</form>
</body>
</html>
