<%@ Page Language="C#" AutoEventWireup="true" Inherits="EduPlate.EduPlate_StudentFenban" %>
<%@ Register TagPrefix="goodo" Namespace="Goodo.Tools" Assembly="EduPlate" %>
<html>
<head runat="server"><title>分班</title></head>
<body>
<form id="form1" runat="server">
<h3><asp:Label ID="lbTitle" runat="server" /></h3>
<p>年级：<asp:DropDownList ID="ddlGrade" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrade_SelectedIndexChanged" />
<asp:LinkButton ID="lbnOK" runat="server" Text="开始分班" OnClick="lbnOK_Click" />
<asp:LinkButton ID="lbnCancel" runat="server" Text="放弃分班" OnClick="lbnCancel_Click" /></p>
<p><asp:Label ID="lbMessage" runat="server" /></p>
<input type="hidden" id="tbVClass_ID" runat="server" />
<input type="hidden" id="tbSplitClassIDs" runat="server" />
<input type="hidden" id="tbGrade_ID" runat="server" />
<input type="hidden" id="tbIsInput" runat="server" />
<input type="hidden" id="tbImport2" runat="server" />
<table id="tableStudent" runat="server">
<tr><td>
<h4>成绩</h4>
<p><input type="radio" id="rbMark0" name="rbMark" runat="server" />不用成绩</p>
<p><input type="radio" id="rbMark1" name="rbMark" runat="server" />按考试或入学成绩：
<asp:DropDownList ID="ddlExam" runat="server" />
<asp:LinkButton ID="lbnMark" runat="server" Text="取成绩" OnClick="lbnMark_Click" /></p>
<p><input type="radio" id="rbMark2" name="rbMark" runat="server" />从Excel导入成绩（姓名、出生日期、成绩）：</p>
<goodo:Import ID="Import1" runat="server" />
<p><asp:LinkButton ID="lbnImport1OK" runat="server" Text="导入成绩" OnClick="lbnImport1OK_Click" />
<asp:LinkButton ID="lbnImport1Cancel" runat="server" Text="取消" OnClick="lbnImport1Cancel_Click" /></p>
</td></tr>
<tr><td>
<h4>待分班学生</h4>
<asp:DataGrid ID="dgStudent" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbChoose" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Num" HeaderText="序号" />
<asp:TemplateColumn HeaderText="姓名"><ItemTemplate><asp:Label ID="lbStudentName" runat="server" Text='<%# Eval("StudentName") %>' />
<asp:Label ID="lbOClass_ID" runat="server" Visible="false" Text='<%# Eval("OClass_ID") %>' />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Birthday" HeaderText="出生日期" />
<asp:BoundColumn DataField="Mark" HeaderText="成绩" />
<asp:BoundColumn DataField="StudentNo" HeaderText="原学号" />
</Columns>
</asp:DataGrid>
<p><asp:LinkButton ID="lbnFenBan" runat="server" Text="选中学生按成绩分班" OnClick="lbnFenBan_Click" /></p>
<p>按Excel名单分班（姓名、出生日期、班号）：</p>
<goodo:Import ID="Import2" runat="server" />
<p><asp:LinkButton ID="lbnImport2OK" runat="server" Text="按名单分班" OnClick="lbnImport2OK_Click" />
<asp:LinkButton ID="lbnImport2Cancel" runat="server" Text="取消" OnClick="lbnImport2Cancel_Click" /></p>
</td></tr>
</table>
<asp:DataList ID="dlClassList" runat="server" OnItemDataBound="dlClassList_ItemDataBound" OnItemCommand="dlClassList_ItemCommand">
<ItemTemplate>
<h4><asp:Label ID="lbFullClassName" runat="server" Text='<%# GradeName + Eval("OrganizationName") %>' /></h4>
<p><asp:LinkButton ID="lbnAdd" runat="server" CommandName="Add" Text="加入选中的待分班学生" />
<asp:LinkButton ID="lbnDelete" runat="server" CommandName="Delete" Text="移出选中学生" />
<asp:LinkButton ID="lbnSplit" runat="server" CommandName="Split" Text="拆班" />
<asp:Label ID="lbCM" runat="server" /></p>
<asp:DataGrid ID="dgStudent" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbChoose" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="新学号"><ItemTemplate><asp:Label ID="lbNewStudentNo" runat="server" Text='<%# Eval("NewStudentNo") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="姓名"><ItemTemplate><asp:Label ID="lbStudentName" runat="server" Text='<%# Eval("StudentName") %>' />
<asp:Label ID="lbOClass_ID" runat="server" Visible="false" Text='<%# Eval("OClass_ID") %>' />
<asp:Label ID="lbUser_ID" runat="server" Visible="false" Text='<%# Eval("User_ID") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# Eval("Sex").ToString() == "2" ? "女" : "男" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Birthday" HeaderText="出生日期" />
<asp:BoundColumn DataField="Mark" HeaderText="成绩" />
<asp:BoundColumn DataField="StudentNo" HeaderText="原学号" />
</Columns>
</asp:DataGrid>
</ItemTemplate>
</asp:DataList>
<p><asp:LinkButton ID="lbnCheck" runat="server" Text="检查重名" OnClick="lbnCheck_Click" />
<asp:LinkButton ID="lbnOut" runat="server" Text="导出" OnClick="lbnOut_Click" />
<asp:LinkButton ID="lbnSubmit" runat="server" Text="提交分班结果" OnClick="lbnSubmit_Click" /></p>
</form>
</body>
</html>
