<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJEditLog" %>
<html>
<head runat="server"><title>学籍修改记录</title></head>
<body>
<form id="Form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<table><tr id="trSelect" runat="server"><td>勾选要删除的记录：</td></tr></table>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" AllowPaging="true"
 OnItemCommand="dgList_ItemCommand" OnPageIndexChanged="dgList_PageIndexChanged">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="cbCheck" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="DealType" HeaderText="操作" />
<asp:BoundColumn DataField="StudentName" HeaderText="学生" />
<asp:BoundColumn DataField="DealName" HeaderText="内容" />
<asp:BoundColumn DataField="UserName" HeaderText="修改人" />
<asp:BoundColumn DataField="EditTime" HeaderText="修改时间" />
<asp:BoundColumn DataField="StateName" HeaderText="状态" />
<asp:BoundColumn DataField="AuditUserName" HeaderText="审核人" />
<asp:BoundColumn DataField="AuditTime" HeaderText="审核时间" />
<asp:TemplateColumn HeaderText="查看"><ItemTemplate><a href='<%# Eval("LinkUrl") + "?MID=" + MID + "&Audit=-1&ID=" + Eval("Edit_ID") + "&CID=" + Eval("Root_ID") + "&Student_ID=" + Eval("Student_ID") + "&Class_ID=" + Eval("Class_ID") %>'>查看</a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:LinkButton ID="lbnDel" runat="server" CommandName="Del" Text="删除" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Deal" HeaderText="类别" />
</Columns>
</asp:DataGrid>
<table id="tbSomeDel" runat="server"><tr><td><asp:LinkButton ID="lbnSomeDel" runat="server" Text="删除选中" OnClick="lbnSomeDel_Click" OnClientClick="return confirm('确定删除选中的记录吗？');" /></td></tr></table>
<table id="tbBack" runat="server"><tr><td><asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></td></tr></table>
</form>
</body>
</html>
