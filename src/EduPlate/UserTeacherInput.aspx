<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.UserTeacherInput" %>
<html>
<head runat="server"><title>教师名单导入</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form2" runat="server" enctype="multipart/form-data">
<h3><asp:Label ID="lbTitle" runat="server" Text="教师名单导入" /></h3>
<p>名单文件（gb2312 编码的 CSV，第一行为标题，其后每行：编号,姓名,性别,登录账号,教研组）：</p>
<p><asp:FileUpload ID="fileInput" runat="server" /> <asp:Button ID="btInput" runat="server" Text="读取" OnClick="btInput_Click" /></p>
<p><asp:Label ID="lbMSG" runat="server" /></p>
<asp:Xml ID="xmlError" runat="server" />
<table id="tableSubmit" runat="server">
<tr><td><asp:Xml ID="xmlInput" runat="server" /></td></tr>
<tr id="trWait" runat="server"><td>提交后请稍候，导入完成前不要离开本页。</td></tr>
<tr><td><asp:LinkButton ID="lbnSubmit" runat="server" Text="确定导入" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnCancel" runat="server" Text="取消" OnClick="lbnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
