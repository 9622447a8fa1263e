<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJEditStuDetail" %>
<html>
<head runat="server"><title>学籍修改</title></head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>学生：<asp:Label ID="lbStudent" runat="server" /> 班级：<asp:Label ID="lbClass" runat="server" /></p>
<input type="hidden" id="tbOriginPath" runat="server" />
<table>
<tr><td>照片：</td><td id="tdPhoto" runat="server"><asp:Image ID="imgPhoto" runat="server" /><br /><input type="file" id="File1" runat="server" /></td></tr>
<tr><td>学号：</td><td><asp:TextBox ID="tbStudentNo" runat="server" /></td></tr>
<tr><td>学籍号：</td><td><asp:TextBox ID="tbXJNo" runat="server" /></td></tr>
<tr><td>在校状态：</td><td><asp:DropDownList ID="ddlJD" runat="server"><asp:ListItem Value="0">普通</asp:ListItem><asp:ListItem Value="1">本市借读</asp:ListItem><asp:ListItem Value="2">外省借读</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>寄宿：</td><td><asp:RadioButtonList ID="rblJS" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>性别：</td><td><asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="1" Selected="True">男</asp:ListItem><asp:ListItem Value="2">女</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>民族：</td><td><asp:DropDownList ID="ddlNation" runat="server" /></td></tr>
<tr><td>籍贯：</td><td><asp:TextBox ID="tbJG" runat="server" /></td></tr>
<tr><td>境外：</td><td><asp:RadioButtonList ID="rblIsJW" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>户口性质：</td><td><asp:RadioButtonList ID="rblIsNY" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">非农业</asp:ListItem><asp:ListItem Value="1">农业</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>户口类型：</td><td><asp:DropDownList ID="ddlHKType" runat="server" /></td></tr>
<tr><td>身份证号：</td><td><asp:TextBox ID="tbIDNum" runat="server" /></td></tr>
<tr><td>残疾：</td><td><asp:RadioButtonList ID="rblCJ" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>家庭住址：</td><td><asp:TextBox ID="tbAddress" runat="server" /></td></tr>
<tr><td>邮编：</td><td><asp:TextBox ID="tbPostCode" runat="server" /></td></tr>
<tr><td>街道：</td><td><asp:TextBox ID="tbJD" runat="server" /></td></tr>
<tr><td>户籍地址：</td><td><asp:TextBox ID="tbHJAddress" runat="server" /></td></tr>
<tr><td>户籍邮编：</td><td><asp:TextBox ID="tbHJPostCode" runat="server" /></td></tr>
<tr><td>户籍街道：</td><td><asp:TextBox ID="tbHJJD" runat="server" /></td></tr>
<tr><td>电话一：</td><td><asp:TextBox ID="tbTel1" runat="server" /></td></tr>
<tr><td>电话二：</td><td><asp:TextBox ID="tbTel2" runat="server" /></td></tr>
<tr><td>电话三：</td><td><asp:TextBox ID="tbTel3" runat="server" /></td></tr>
<tr><td>政治面貌：</td><td><asp:DropDownList ID="ddlZZMM" runat="server" /></td></tr>
<tr><td>入团时间：</td><td><asp:TextBox ID="tbRTDate" runat="server" /></td></tr>
<tr><td>入团地点：</td><td><asp:TextBox ID="tbRTPlace" runat="server" /></td></tr>
<tr><td>团员证号：</td><td><asp:TextBox ID="tbTYNo" runat="server" /></td></tr>
<tr><td>兵役证号：</td><td><asp:TextBox ID="tbMilitoryNo" runat="server" /></td></tr>
<tr><td>爱好特长：</td><td><asp:TextBox ID="tbHobby" runat="server" /></td></tr>
<tr><td>职务：</td><td><asp:TextBox ID="tbZW" runat="server" /></td></tr>
<tr><td>升学类型：</td><td><asp:DropDownList ID="ddlToSchoolType" runat="server" /></td></tr>
<tr id="trRemark1" runat="server" visible="false"><td>备注1：</td><td><asp:TextBox ID="tbRemark1" runat="server" /></td></tr>
<tr id="trRemark2" runat="server" visible="false"><td>备注2：</td><td><asp:TextBox ID="tbRemark2" runat="server" /></td></tr>
<tr id="trRemark3" runat="server" visible="false"><td>备注3：</td><td><asp:TextBox ID="tbRemark3" runat="server" /></td></tr>
<tr id="trRemark4" runat="server" visible="false"><td>备注4：</td><td><asp:TextBox ID="tbRemark4" runat="server" /></td></tr>
<tr id="trRemark5" runat="server" visible="false"><td>备注5：</td><td><asp:TextBox ID="tbRemark5" runat="server" /></td></tr>
<tr><td>备注：</td><td><asp:TextBox ID="tbRemark" runat="server" /></td></tr>
</table>
<p><asp:LinkButton ID="lbnOK" runat="server" Text="提交审核" OnClick="lbnOK_Click" /></p>
<h4>家庭成员</h4>
<asp:DataList ID="dlFM" runat="server" OnItemCommand="dlFM_ItemCommand">
<ItemTemplate><%# Eval("Relation") %>：<%# Eval("FMName") %> <%# Eval("UnitName") %> <%# Eval("FMTel") %>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="修改" />
<asp:LinkButton ID="lbnDel" runat="server" CommandName="Del" Text="删除" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
</asp:DataList>
<p><asp:LinkButton ID="lbnAddFM" runat="server" Text="添加家庭成员" OnClick="lbnAddFM_Click" /></p>
<h4>所获奖励</h4>
<asp:DataList ID="dlRList" runat="server" OnItemCommand="dlRList_ItemCommand">
<ItemTemplate><%# Eval("RPDate") %> <%# Eval("RPPlace") %>：<%# Eval("Descript") %>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="修改" />
<asp:LinkButton ID="lbnDel" runat="server" CommandName="Del" Text="删除" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
</asp:DataList>
<p><asp:LinkButton ID="lbnAddR" runat="server" Text="添加奖励" OnClick="lbnAddR_Click" /></p>
<h4>所受处分</h4>
<asp:DataList ID="dlPList" runat="server" OnItemCommand="dlPList_ItemCommand">
<ItemTemplate><%# Eval("RPDate") %> <%# Eval("RPPlace") %>：<%# Eval("Descript") %>
<asp:LinkButton ID="lbnEdit" runat="server" CommandName="Edit" Text="修改" />
<asp:LinkButton ID="lbnDel" runat="server" CommandName="Del" Text="删除" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
</asp:DataList>
<p><asp:LinkButton ID="lbnAddP" runat="server" Text="添加处分" OnClick="lbnAddP_Click" /></p>
</form>
</body>
</html>
