<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_OrgClassEdit" %>
<html>
<head id="Head1" runat="server"><title>班级</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>班号：<asp:DropDownList ID="ddlClassNo" runat="server" /></p>
<p>名称：<asp:TextBox ID="tbClassName" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbClassName" ErrorMessage="请输入班级名称" /></p>
<p>类型：<asp:DropDownList ID="ddlOrgTypeList" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlOrgTypeList" ErrorMessage="请选择类型" /></p>
<p>虚拟：<asp:RadioButtonList ID="rblIsVirtual" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
