<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserTeacherAdd" %>
<html>
<head id="Head1" runat="server"><title>添加教师</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>编号：<asp:TextBox ID="tbTeacherNo" runat="server" />
<asp:RequiredFieldValidator ID="rfvTeacherNo" runat="server" ControlToValidate="tbTeacherNo" ErrorMessage="请输入编号" /></p>
<p>姓名：<asp:TextBox ID="tbTeacherName" runat="server" />
<asp:RequiredFieldValidator ID="rfvTeacherName" runat="server" ControlToValidate="tbTeacherName" ErrorMessage="请输入姓名" /></p>
<p>性别：<asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></p>
<p>职务：<asp:TextBox ID="tbTitle" runat="server" /></p>
<p>进入方式：<asp:DropDownList ID="ddlInTRGroupType" runat="server" /></p>
<p>任教年级：<select id="ddlSGradeList" runat="server" onchange="document.getElementById('tbSGradeName').value = this.options[this.selectedIndex].text;"></select> <asp:TextBox ID="tbSGradeName" runat="server" /></p>
<p>任教学科：<select id="ddlSubjectList" runat="server" onchange="document.getElementById('tbSubjectName').value = this.options[this.selectedIndex].text;"></select> <asp:TextBox ID="tbSubjectName" runat="server" /></p>
<p><asp:CheckBox ID="cbAddUser" runat="server" Text="同时添加登录账号" AutoPostBack="true" OnCheckedChanged="cbAddUser_CheckedChanged" /></p>
<div id="divAddUser" runat="server" visible="false">
<p>登录账号：<asp:TextBox ID="tbLoginID" runat="server" />
<asp:RequiredFieldValidator ID="rfvLoginID" runat="server" ControlToValidate="tbLoginID" ErrorMessage="请输入登录账号" Enabled="false" /></p>
</div>
<p><asp:Label ID="lbError" runat="server" Visible="false" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
