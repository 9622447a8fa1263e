<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJStudentInput" %>
<%@ Register TagPrefix="welsara" Namespace="Welsara.Tools" Assembly="EduPlate" %>
<html>
<head runat="server"><title>学籍导入</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form2" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>第一行为列名；入学成绩的列以年级的入学科目命名。</p>
<welsara:Import ID="Import1" runat="server" />
<table id="tablesubmit" runat="server">
<tr><td><asp:LinkButton ID="lbnSubmit" runat="server" Text="导入学籍" OnClick="lbnSubmit_Click" />
<asp:LinkButton ID="lbnCancel" runat="server" Text="取消" OnClick="lbnCancel_Click" /></td></tr>
<tr id="trWait" runat="server" style="display:none"><td>正在导入，请稍候……</td></tr>
</table>
<p><asp:Label ID="lbMessage" runat="server" /></p>
</form>
</body>
</html>
