<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJEditRP" %>
<html>
<head runat="server"><title>奖惩信息</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<table>
<tr><td>时间：</td><td><asp:TextBox ID="tbRPDate" runat="server" /></td></tr>
<tr><td>地点：</td><td><asp:TextBox ID="tbRPPlace" runat="server" /></td></tr>
<tr><td>具体描述：</td><td><asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /></td></tr>
</table>
<table id="tbOK" runat="server"><tr><td><asp:LinkButton ID="lbnOK" runat="server" Text="确定" OnClick="lbnOK_Click" /></td></tr></table>
</form>
</body>
</html>
