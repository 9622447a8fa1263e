<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.StudentInput" %>
<html>
<head runat="server"><title>学生信息导入</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form2" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="学生信息导入" /></h3>
<p>CSV文件（GB2312，第一行为标题）：学号,姓名,统一编号,性别,出生日期,借读类型,班级名称</p>
<p><asp:DropDownList ID="ddlUnitList" runat="server" />
<asp:FileUpload ID="fileStudent" runat="server" />
<asp:Button ID="btInput" runat="server" Text="读取" OnClick="btInput_Click" /></p>
<asp:Xml ID="xmlError" runat="server" />
<table id="tableSubmit" runat="server">
<tr><td><asp:Xml ID="xmlInput" runat="server" /></td></tr>
<tr id="trWait" runat="server" style="display:none"><td>正在导入，请稍候……</td></tr>
<tr><td><asp:LinkButton ID="lbnSubmit" runat="server" Text="导入" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnCancel" runat="server" Text="取消" OnClick="lbnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
