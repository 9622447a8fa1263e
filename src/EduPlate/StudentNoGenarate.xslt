<?xml version="1.0" encoding="utf-8"?>
<!-- The class's students of StudentNoGenarate.aspx (ITool.DtToXml of the class list, NewNo added):
     number, name and the new number as an input; each row carries what the page's script
     (StudentNoSave) posts. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Goodo">
    <table id="tbStudentNo" border="1">
      <tr><th>序号</th><th>学号</th><th>姓名</th><th>新学号</th></tr>
      <xsl:for-each select="Record">
        <tr data-grade="{@Grade_ID}" data-class="{@Class_ID}" data-student="{@Student_ID}" data-name="{@StudentName}" data-no="{@StudentNo}">
          <td><xsl:value-of select="position()" /></td>
          <td><xsl:value-of select="@StudentNo" /></td>
          <td><xsl:value-of select="@StudentName" /></td>
          <td><input name="NewNo" value="{@NewNo}" /></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
