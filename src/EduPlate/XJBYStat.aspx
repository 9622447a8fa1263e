<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJBYStat" %>
<html>
<head runat="server"><title>兵役情况统计表</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>出生年份：<asp:TextBox ID="tbBeginYear" runat="server" />至<asp:TextBox ID="tbEndYear" runat="server" />
<asp:LinkButton ID="lbnOK" runat="server" Text="查询" OnClick="lbnOK_Click" />
<asp:LinkButton ID="lbnOutCsv" runat="server" Text="导出" OnClick="lbnOutCsv_Click" /></p>
<p>学校总人数：<asp:Label ID="lbTotal" runat="server" />
总数：<asp:Label ID="lbTotalBY" runat="server" />
有兵役证的人数：<asp:Label ID="lbHasBY" runat="server" />
无兵役证的人数：<asp:Label ID="lbNotHasBY" runat="server" /></p>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="ClassName" HeaderText="班级" />
<asp:BoundColumn DataField="StudentNo" HeaderText="学号" />
<asp:BoundColumn DataField="StudentName" HeaderText="姓名" />
<asp:BoundColumn DataField="Address" HeaderText="居住地址" />
<asp:BoundColumn DataField="Tel" HeaderText="联系电话" />
<asp:BoundColumn DataField="CSNY" HeaderText="出生年月" />
<asp:BoundColumn DataField="ZZMM" HeaderText="政治面貌" />
<asp:TemplateColumn HeaderText="是否有兵役证"><ItemTemplate><%# Eval("HasBY").ToString() == "1" ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="BYNo" HeaderText="兵役证编号" />
<asp:BoundColumn DataField="Remark" HeaderText="备注" />
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
