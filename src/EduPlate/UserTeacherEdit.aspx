<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_UserTeacherEdit" %>
<html>
<head id="Head1" runat="server"><title>修改教师</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<input type="hidden" id="tbUser_ID" runat="server" />
<p>编号：<asp:TextBox ID="tbTeacherNo" runat="server" />
<asp:RequiredFieldValidator ID="rfvTeacherNo" runat="server" ControlToValidate="tbTeacherNo" ErrorMessage="请输入编号" /></p>
<p>姓名：<asp:TextBox ID="tbTeacherName" runat="server" />
<asp:RequiredFieldValidator ID="rfvTeacherName" runat="server" ControlToValidate="tbTeacherName" ErrorMessage="请输入姓名" /></p>
<p>性别：<asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></p>
<p>职务：<asp:TextBox ID="tbTitle" runat="server" /></p>
<p>任教年级：<select id="ddlSGradeList" runat="server" onchange="document.getElementById('tbSGradeName').value = this.options[this.selectedIndex].text;"></select> <asp:TextBox ID="tbSGradeName" runat="server" /></p>
<p>任教学科：<select id="ddlSubjectList" runat="server" onchange="document.getElementById('tbSubjectName').value = this.options[this.selectedIndex].text;"></select> <asp:TextBox ID="tbSubjectName" runat="server" /></p>
<p>民族：<asp:DropDownList ID="ddlNation" runat="server" /></p>
<p>政治面貌：<asp:DropDownList ID="ddlZZMM" runat="server" /></p>
<p>学历：<asp:DropDownList ID="ddlEduDegree" runat="server" /></p>
<p>学位：<asp:DropDownList ID="ddlXueWei" runat="server" /></p>
<p>职称：<asp:DropDownList ID="ddlTeacherRank" runat="server" /></p>
<p>身份证号：<asp:TextBox ID="tbIDNum" runat="server" /></p>
<p>手机：<asp:TextBox ID="tbMPhone" runat="server" /></p>
<p>电话：<asp:TextBox ID="tbTel" runat="server" /></p>
<p>地址：<asp:TextBox ID="tbAddress" runat="server" /></p>
<p>邮政编码：<asp:TextBox ID="tbPostCode" runat="server" /></p>
<p><asp:CheckBox ID="cbEditUser" runat="server" Text="同时修改登录账号的信息" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
