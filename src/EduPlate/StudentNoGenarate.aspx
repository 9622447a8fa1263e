<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.StudentNoGenarate" %>
<html>
<head id="Head1" runat="server"><title>学号调整</title>
<link id="colorstyle" runat="server" rel="stylesheet" /><link id="titlestyle" runat="server" rel="stylesheet" /><link id="textstyle" runat="server" rel="stylesheet" />
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p><asp:HyperLink ID="hlModifyAll" runat="server" Text="更改全年级学号首字符" /></p>
<p>起始学号：<input id="tbFirstNo" /> <input type="button" value="依次编号" onclick="StudentNoFill()" /></p>
<asp:Xml ID="xml1" runat="server" TransformSource="StudentNoGenarate.xslt" />
<p><asp:Label ID="lbMessage" runat="server" /></p>
<p><asp:LinkButton ID="lbnGenerate" runat="server" Text="保存新学号" OnClientClick="return StudentNoSave(this);" OnClick="lbnGenerate_Click" /></p>
</form>
<script type="text/javascript">
// The new numbers as shown are posted to eduTree.asmx/StudentNoGenerate as
// <Goodo><Record Grade_ID Class_ID Student_ID StudentName StudentNo NewNo/>...</Goodo>; the service
// answers the students whose new number another class's student has, or saves them and answers "".
function Esc(s) {
  return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;");
}
function Rows() {
  var t = document.getElementById("tbStudentNo");
  return t ? t.getElementsByTagName("tr") : [];
}
// Numbers the students in the order shown from the first number: its trailing digits count up.
function StudentNoFill() {
  var first = document.getElementById("tbFirstNo").value;
  var m = /^(.*?)(\d*)$/.exec(first), head = m[1], digits = m[2], n = digits.length > 0 ? parseInt(digits, 10) : 1;
  var rows = Rows(), k = 0;
  for (var i = 0; i < rows.length; i++) {
    var input = rows[i].getElementsByTagName("input")[0];
    if (!input) continue;
    var num = String(n + k++);
    while (num.length < digits.length) num = "0" + num;
    input.value = head + num;
  }
}
// A disabled link (a locked grade) has no href: nothing is posted.
function StudentNoSave(link) {
  if (!link.getAttribute("href")) return false;
  var rows = Rows(), xml = "<Goodo>";
  for (var i = 0; i < rows.length; i++) {
    var r = rows[i], input = r.getElementsByTagName("input")[0];
    if (!input) continue;
    xml += '<Record Grade_ID="' + Esc(r.getAttribute("data-grade")) + '" Class_ID="' + Esc(r.getAttribute("data-class"))
      + '" Student_ID="' + Esc(r.getAttribute("data-student")) + '" StudentName="' + Esc(r.getAttribute("data-name"))
      + '" StudentNo="' + Esc(r.getAttribute("data-no")) + '" NewNo="' + Esc(input.value) + '" />';
  }
  xml += "</Goodo>";
  var x = new XMLHttpRequest();
  x.open("POST", "eduTree.asmx/StudentNoGenerate", false);
  x.setRequestHeader("Content-Type", "text/xml; charset=utf-8");
  x.send(xml);
  if (x.status != 200) { alert("学号保存失败！"); return false; }
  var answer = x.responseXML && x.responseXML.documentElement ? x.responseXML.documentElement.textContent : "";
  if (answer.length == 0) return true;
  document.getElementById("lbMessage").innerHTML = Esc("以下学生的新学号与其他班级的学生重复：" + answer);
  alert("以下学生的新学号与其他班级的学生重复：" + answer);
  return false;
}
</script>
</body>
</html>
