<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.CourseAdd" %>
<html>
<head id="Head1" runat="server"><title>添加课程</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" Text="添加课程" /></h3>
<p>学科：<asp:DropDownList ID="ddlSubjectList" runat="server" /></p>
<p>课程名：<input type="radio" id="cb1" name="CourseNaming" runat="server" checked onclick="NamingChanged()" />年级名+学科名
<input type="radio" id="cb2" name="CourseNaming" runat="server" onclick="NamingChanged()" />学期名+学科名
<input type="radio" id="cb3" name="CourseNaming" runat="server" onclick="NamingChanged()" />自定义
<asp:TextBox ID="tbCourseName" runat="server" />
<asp:RequiredFieldValidator ID="rfvCourseName" runat="server" ControlToValidate="tbCourseName" ErrorMessage="请输入课程名称" /></p>
<p>学期：<asp:CheckBoxList ID="cblSTermList" runat="server" RepeatColumns="4" /></p>
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClick="lbnSubmit_Click" /></p>
</form>
<script type="text/javascript">
// The name is asked for only when the course is named by hand.
function NamingChanged() {
  var v = document.getElementById("rfvCourseName"), on = document.getElementById("cb3").checked;
  if (typeof ValidatorEnable == "function") ValidatorEnable(v, on);
  else { v._enabled = on; if (!on) v.style.visibility = "hidden"; }
}
NamingChanged();
</script>
</body>
</html>
