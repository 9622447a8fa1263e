<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.ExamUniteSet" %>
<html>
<head id="Head1" runat="server"><title>试卷设置</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<asp:TextBox ID="tbCourseIndex" runat="server" Visible="false" />
<table>
<tr><td>年级：</td><td><asp:DropDownList ID="ddlGrade" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrade_SelectedIndexChanged" />
<asp:Label ID="lbGradeName" runat="server" /></td></tr>
<tr><td>课程：</td><td><asp:DropDownList ID="ddlCourseList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCourseList_SelectedIndexChanged" /></td></tr>
<tr id="trClassList" runat="server"><td>参考班级：</td><td><asp:CheckBoxList ID="cblClassList" runat="server" RepeatDirection="Horizontal" />
<asp:LinkButton ID="lbnClassSet" runat="server" Text="设置参考班级" CausesValidation="false" OnClick="lbnClassSet_Click" /></td></tr>
<tr><td>成绩录入：</td><td><input type="radio" id="cbInput1" name="Input" runat="server" />分数
<input type="radio" id="cbInput2" name="Input" runat="server" />等级</td></tr>
<tr><td>成绩输出：</td><td><input type="radio" id="cbOut1" name="Out" runat="server" />分数
<input type="radio" id="cbOut2" name="Out" runat="server" />等级
<input type="radio" id="cbOut3" name="Out" runat="server" />分数和等级</td></tr>
<tr><td>大题数：</td><td><asp:TextBox ID="tbDTS" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="tbDTS" ErrorMessage="请输入大题数" />
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="tbDTS" Type="Integer" MinimumValue="0" MaximumValue="50" ErrorMessage="大题数为0到50的整数" /></td></tr>
<tr><td>试卷满分：</td><td><asp:TextBox ID="tbFullMark" runat="server" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="tbFullMark" ErrorMessage="请输入试卷满分" />
<asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="tbFullMark" Type="Integer" MinimumValue="1" MaximumValue="1000" ErrorMessage="满分为1到1000的整数" /></td></tr>
</table>
<p><asp:LinkButton ID="lbnSet" runat="server" Text="设置" OnClick="lbnSet_Click" />
<asp:LinkButton ID="lbnBack" runat="server" Text="返回" CausesValidation="false" OnClick="lbnBack_Click" /></p>
<asp:Xml ID="Xml1" runat="server" TransformSource="ExamUniteSet.xslt" />
<p><asp:LinkButton ID="lbnSubmit" runat="server" Text="提交" OnClientClick="return ECCSubmit();" OnClick="lbnSubmit_Click" /></p>
<p><asp:Label ID="lbMessage" runat="server" /></p>
</form>
<script type="text/javascript">
// The big and small questions as shown are posted to eduTree.asmx/ECCSet as
// <Welsara Exams_ID Course_ID><DT DTH DTName FullMark><XT XTH XTH2 OriginXTH FullMark/></DT></Welsara>;
// the postback that follows reads them back.
function Esc(s) {
  return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;");
}
function Field(el, name) {
  var l = el.getElementsByTagName("input");
  for (var i = 0; i < l.length; i++) if (l[i].name == name) return l[i];
  return null;
}
function XTSChanged(input) {
  var list = input.parentNode.getElementsByTagName("span")[0];
  var n = parseInt(input.value, 10);
  if (isNaN(n) || n < 0) n = 0;
  var xts = list.getElementsByTagName("span"), count = xts.length;
  for (; count > n; count--) list.removeChild(xts[count - 1]);
  for (var i = count + 1; i <= n; i++) {
    var s = document.createElement("span");
    s.setAttribute("data-origin", "0");
    s.innerHTML = ' <input name="XTH2" size="4" value="(' + i + ')" />分值<input name="XTFullMark" size="4" value="0" />';
    list.appendChild(s);
  }
}
function ECCSubmit() {
  var d = document.getElementById("dxt");
  if (!d) return true;
  var xml = '<Welsara Exams_ID="' + d.getAttribute("data-exams") + '" Course_ID="' + d.getAttribute("data-course") + '">';
  var dts = d.getElementsByTagName("p");
  for (var i = 0; i < dts.length; i++) {
    var dth = dts[i].getAttribute("data-dth");
    xml += '<DT DTH="' + dth + '" DTName="' + Esc(Field(dts[i], "DTName").value) + '" FullMark="' + Esc(Field(dts[i], "DTFullMark").value) + '">';
    var xts = dts[i].getElementsByTagName("span")[0].getElementsByTagName("span");
    for (var j = 0; j < xts.length; j++) {
      xml += '<XT DTH="' + dth + '" XTH="' + (j + 1) + '" XTH2="' + Esc(Field(xts[j], "XTH2").value) + '" OriginXTH="' + xts[j].getAttribute("data-origin")
        + '" FullMark="' + Esc(Field(xts[j], "XTFullMark").value) + '" />';
    }
    xml += '</DT>';
  }
  xml += '</Welsara>';
  var x = new XMLHttpRequest();
  x.open("POST", "eduTree.asmx/ECCSet", false);
  x.setRequestHeader("Content-Type", "text/xml; charset=utf-8");
  x.send(xml);
  if (x.status == 200 && x.responseText.indexOf("true") >= 0) return true;
  alert("大小题信息提交失败！");
  return false;
}
</script>
</body>
</html>
