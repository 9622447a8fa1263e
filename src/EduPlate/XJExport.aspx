<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate.XJExport" %>
<html>
<head runat="server"><title>学籍导出</title>
<script type="text/javascript">
// Puts the ticked templates, each with the ticked classes, into tbResult: name,cid,cid;name,cid...
function setResult() {
  var f = document.getElementById('form1'), tpl = [], cls = [];
  for (var i = 0; i < f.elements.length; i++) {
    var e = f.elements[i];
    if (e.type == 'checkbox' && e.checked && e.name == 'cbTemplate') tpl.push(e.value);
    if (e.type == 'checkbox' && e.checked && e.name == 'cbClass') cls.push(e.value);
  }
  if (tpl.length == 0 || cls.length == 0) { alert('请选择模板和班级！'); return false; }
  for (var j = 0; j < tpl.length; j++) tpl[j] = tpl[j] + ',' + cls.join(',');
  document.getElementById('tbResult').value = tpl.join(';');
  return true;
}
</script>
</head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>上传模板（.xml，值写作 $列名$）：<asp:FileUpload ID="fuFile" runat="server" />
<asp:DropDownList ID="ddlFileType" runat="server">
<asp:ListItem Value="1" Text="文本模板" />
<asp:ListItem Value="2" Text="XML模板（末行逐个学生重复）" />
</asp:DropDownList>
<asp:Button ID="btUp" runat="server" Text="上传" OnClick="btUp_Click" /></p>
<p>年级：<asp:RadioButtonList ID="rblGrade" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="rblGrade_SelectedIndexChanged" /></p>
<asp:Xml ID="Xml1" runat="server" TransformSource="XJExport.xslt" />
<input type="hidden" id="tbResult" runat="server" />
<p><asp:LinkButton ID="lbnOut" runat="server" Text="导出" OnClientClick="return setResult();" OnClick="lbnOut_Click" /></p>
</form>
</body>
</html>
