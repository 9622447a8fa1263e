<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentHistoryMove" %>
<html>
<head id="Head1" runat="server"><title>离校学生变动记录</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="变动记录" /></h3>
<p><asp:Label ID="lbStudentNo" runat="server" /> <asp:Label ID="lbStudentName" runat="server" />
<asp:TextBox ID="tbStudentNo" runat="server" Visible="false" /><asp:TextBox ID="tbStudentName" runat="server" Visible="false" /></p>
<asp:DataGrid ID="dgStudentClassList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="ClassName" HeaderText="班级" />
<asp:BoundColumn DataField="StudentNo" HeaderText="学号" />
<asp:BoundColumn DataField="InClassTypeName" HeaderText="进入方式" />
<asp:BoundColumn DataField="BeginDate" HeaderText="进入时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
<asp:BoundColumn DataField="OutClassTypeName" HeaderText="离开方式" />
<asp:BoundColumn DataField="EndDate" HeaderText="离开时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
<asp:BoundColumn DataField="OutRemark" HeaderText="备注" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
