<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJEditFM" %>
<html>
<head runat="server"><title>家庭成员信息</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<table>
<tr><td>称谓：</td><td><asp:TextBox ID="tbRelation" runat="server" /></td></tr>
<tr><td>姓名：</td><td><asp:TextBox ID="tbFMName" runat="server" /></td></tr>
<tr><td>年龄：</td><td><asp:TextBox ID="tbAge" runat="server" /></td></tr>
<tr><td>政治面貌：</td><td><asp:DropDownList ID="ddlFMZZMM" runat="server" /></td></tr>
<tr><td>工作单位：</td><td><asp:TextBox ID="tbUnitName" runat="server" /></td></tr>
<tr><td>职务：</td><td><asp:TextBox ID="tbPost" runat="server" /></td></tr>
<tr><td>单位地址：</td><td><asp:TextBox ID="tbUnitAddress" runat="server" /></td></tr>
<tr><td>单位邮编：</td><td><asp:TextBox ID="tbUnitPostCode" runat="server" /></td></tr>
<tr><td>电话一：</td><td><asp:TextBox ID="tbFMTel1" runat="server" /></td></tr>
<tr><td>电话二：</td><td><asp:TextBox ID="tbFMTel2" runat="server" /></td></tr>
<tr><td>电话三：</td><td><asp:TextBox ID="tbFMTel3" runat="server" /></td></tr>
<tr><td>休息日：</td><td><asp:TextBox ID="tbRestDay" runat="server" /></td></tr>
</table>
<table id="tbOK" runat="server"><tr><td><asp:LinkButton ID="lbnOK" runat="server" Text="确定" OnClick="lbnOK_Click" /></td></tr></table>
</form>
</body>
</html>
