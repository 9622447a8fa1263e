<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_SubjectEdit" %>
<html>
<head id="Head1" runat="server"><title>学科</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>代码：<asp:DropDownList ID="ddlSubjectIDList" runat="server" /></p>
<p>名称：<asp:TextBox ID="tbSubjectName" runat="server" />
<asp:RequiredFieldValidator ID="rfvSubjectName" runat="server" ControlToValidate="tbSubjectName" ErrorMessage="请输入学科名称" /></p>
<p><asp:CheckBox ID="cbIsMain" runat="server" Text="主科" /></p>
<p>权重：<asp:TextBox ID="tbQZ" runat="server" Text="1" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
