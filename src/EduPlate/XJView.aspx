<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJView" %>
<html>
<head runat="server"><title>学籍信息</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>学生：<asp:DropDownList ID="ddlStudent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlStudent_SelectedIndexChanged" />
班级：<asp:Label ID="lbClass" runat="server" /></p>
<input type="hidden" id="tbOriginPath" runat="server" />
<table>
<tr><td>照片：</td><td id="tdPhoto" runat="server"><asp:Image ID="imgPhoto" runat="server" /></td></tr>
<tr><td>学号：</td><td id="tdStudentNo" runat="server"><asp:Label ID="lbStudentNo" runat="server" /></td></tr>
<tr><td>学籍号：</td><td id="tdXJNo" runat="server"><asp:Label ID="lbXJNo" runat="server" /></td></tr>
<tr><td>在校状态：</td><td id="tdIsJieDu" runat="server"><asp:Label ID="lbIsJieDu" runat="server" /></td></tr>
<tr><td>寄宿：</td><td id="tdIsJS" runat="server"><asp:Label ID="lbIsJS" runat="server" /></td></tr>
<tr><td>性别：</td><td id="tdSex" runat="server"><asp:Label ID="lbSex" runat="server" /></td></tr>
<tr><td>民族：</td><td id="tdNation" runat="server"><asp:Label ID="lbNation" runat="server" /></td></tr>
<tr><td>籍贯：</td><td id="tdJG" runat="server"><asp:Label ID="lbJG" runat="server" /></td></tr>
<tr><td>境外：</td><td id="tdIsJW" runat="server"><asp:Label ID="lbIsJW" runat="server" /></td></tr>
<tr><td>户口性质：</td><td id="tdIsNY" runat="server"><asp:Label ID="lbIsNY" runat="server" /></td></tr>
<tr><td>户口类型：</td><td id="tdHKType" runat="server"><asp:Label ID="lbHKType" runat="server" /></td></tr>
<tr><td>身份证号：</td><td id="tdIDNum" runat="server"><asp:Label ID="lbIDNum" runat="server" /></td></tr>
<tr><td>残疾：</td><td id="tdIsCJ" runat="server"><asp:Label ID="lbIsCJ" runat="server" /></td></tr>
<tr><td>家庭住址：</td><td id="tdAddress" runat="server"><asp:Label ID="lbAddress" runat="server" /></td></tr>
<tr><td>邮编：</td><td id="tdPostCode" runat="server"><asp:Label ID="lbPostCode" runat="server" /></td></tr>
<tr><td>街道：</td><td id="tdJD" runat="server"><asp:Label ID="lbJD" runat="server" /></td></tr>
<tr><td>户籍地址：</td><td id="tdHJAddress" runat="server"><asp:Label ID="lbHJAddress" runat="server" /></td></tr>
<tr><td>户籍邮编：</td><td id="tdHJPostCode" runat="server"><asp:Label ID="lbHJPostCode" runat="server" /></td></tr>
<tr><td>户籍街道：</td><td id="tdHJJD" runat="server"><asp:Label ID="lbHJJD" runat="server" /></td></tr>
<tr><td>电话一：</td><td id="tdTel1" runat="server"><asp:Label ID="lbTel1" runat="server" /></td></tr>
<tr><td>电话二：</td><td id="tdTel2" runat="server"><asp:Label ID="lbTel2" runat="server" /></td></tr>
<tr><td>电话三：</td><td id="tdTel3" runat="server"><asp:Label ID="lbTel3" runat="server" /></td></tr>
<tr><td>政治面貌：</td><td id="tdZZMM" runat="server"><asp:Label ID="lbZZMM" runat="server" /></td></tr>
<tr><td>入团时间、地点：</td><td id="tdRT" runat="server"><asp:Label ID="lbRTDate" runat="server" /> <asp:Label ID="lbRTPlace" runat="server" /></td></tr>
<tr><td>团员证号：</td><td id="tdTYNo" runat="server"><asp:Label ID="lbTYNo" runat="server" /></td></tr>
<tr><td>兵役证号：</td><td id="tdMilitoryNo" runat="server"><asp:Label ID="lbMilitoryNo" runat="server" /></td></tr>
<tr><td>爱好特长：</td><td id="tdHobby" runat="server"><asp:Label ID="lbHobby" runat="server" /></td></tr>
<tr><td>职务：</td><td id="tdZW" runat="server"><asp:Label ID="lbZW" runat="server" /></td></tr>
<tr id="trRemark1" runat="server" visible="false"><td>备注1：</td><td id="tdRemark1" runat="server"><asp:Label ID="lbRemark1" runat="server" /></td></tr>
<tr id="trRemark2" runat="server" visible="false"><td>备注2：</td><td id="tdRemark2" runat="server"><asp:Label ID="lbRemark2" runat="server" /></td></tr>
<tr id="trRemark3" runat="server" visible="false"><td>备注3：</td><td id="tdRemark3" runat="server"><asp:Label ID="lbRemark3" runat="server" /></td></tr>
<tr id="trRemark4" runat="server" visible="false"><td>备注4：</td><td id="tdRemark4" runat="server"><asp:Label ID="lbRemark4" runat="server" /></td></tr>
<tr id="trRemark5" runat="server" visible="false"><td>备注5：</td><td id="tdRemark5" runat="server"><asp:Label ID="lbRemark5" runat="server" /></td></tr>
<tr><td>备注：</td><td id="tdRemark" runat="server"><asp:Label ID="lbRemark" runat="server" /></td></tr>
</table>
<div id="div1" runat="server">
<h4>家庭成员</h4>
<asp:DataList ID="dlFM" runat="server">
<ItemTemplate><%# Eval("Relation") %>：<%# Eval("FMName") %>，<%# Eval("ZZMMName") %>，<%# Eval("UnitName") %> <%# Eval("Post") %>，<%# Eval("UnitAddress") %> <%# Eval("UnitPostCode") %>，电话 <%# Eval("FMTel") %> <%# Eval("FMTel2") %> <%# Eval("FMTel3") %>，休息日 <%# Eval("RestDay") %></ItemTemplate>
</asp:DataList>
<h4>所获奖励</h4>
<asp:DataList ID="dlRList" runat="server">
<ItemTemplate><%# Eval("RPDate") %> <%# Eval("RPPlace") %>：<%# Eval("Descript") %></ItemTemplate>
</asp:DataList>
<h4>所受处分</h4>
<asp:DataList ID="dlPList" runat="server">
<ItemTemplate><%# Eval("RPDate") %> <%# Eval("RPPlace") %>：<%# Eval("Descript") %></ItemTemplate>
</asp:DataList>
<h4>入学登记</h4>
<asp:Xml ID="xmlInInfo" runat="server" TransformSource="XJInInfo.xslt" />
<h4>离校登记</h4>
<asp:Xml ID="xmlOutInfo" runat="server" TransformSource="XJOutInfo.xslt" />
<h4>班级变动</h4>
<asp:Xml ID="xmlYD" runat="server" TransformSource="XJYD.xslt" />
<h4>各学期任课教师</h4>
<asp:Xml ID="xmlJS" runat="server" TransformSource="XJJS.xslt" />
</div>
<table id="tbEdit" runat="server"><tr><td><asp:LinkButton ID="lbnEdit" runat="server" Text="修改" OnClick="lbnEdit_Click" /></td></tr></table>
<table id="tbEditLog" runat="server"><tr><td><asp:LinkButton ID="lbnEditLog" runat="server" Text="修改记录" OnClick="lbnEditLog_Click" /></td></tr></table>
<table id="tbBack" runat="server"><tr><td><asp:LinkButton ID="lbnBack" runat="server" Text="返回" OnClick="lbnBack_Click" /></td></tr></table>
</form>
</body>
</html>
