<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJAuditList" %>
<html>
<head runat="server"><title>学籍信息审核</title></head>
<body>
<form id="Form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgList_ItemCommand" OnPageIndexChanged="dgList_PageIndexChanged">
<Columns>
<asp:BoundColumn DataField="DealType" HeaderText="操作" />
<asp:BoundColumn DataField="StudentName" HeaderText="学生" />
<asp:BoundColumn DataField="DealName" HeaderText="内容" />
<asp:BoundColumn DataField="UserName" HeaderText="修改人" />
<asp:BoundColumn DataField="EditTime" HeaderText="修改时间" />
<asp:TemplateColumn HeaderText="查看"><ItemTemplate><a href='<%# Eval("LinkUrl") + "?MID=" + MID + "&Audit=-1&ID=" + Eval("Edit_ID") + "&CID=" + Eval("Root_ID") + "&Student_ID=" + Eval("Student_ID") + "&Class_ID=" + Eval("Class_ID") %>'>查看</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="通过"><ItemTemplate><asp:LinkButton ID="lbnAudit" runat="server" CommandName="Audit" Text="通过" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="退回"><ItemTemplate><asp:LinkButton ID="lbnBack" runat="server" CommandName="Back" Text="退回" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Deal" HeaderText="类别" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
