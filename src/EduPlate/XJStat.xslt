<?xml version="1.0" encoding="utf-8"?>
<!-- XJStat.aspx: per grade its classes with the students studying there (ZDRS) and on the register
     (ZJRS); the grade's row 外借及其他 has no studying figure (ZDRS -1); the grade's and the school's
     totals. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <table border="1">
      <tr><th>年级</th><th>班级</th><th>在读人数</th><th>在籍人数</th></tr>
      <xsl:for-each select="*/Record">
        <xsl:for-each select="Class">
          <tr>
            <xsl:if test="position() = 1"><td rowspan="{../@Count}"><xsl:value-of select="../@GradeName" /></td></xsl:if>
            <td><xsl:value-of select="@ClassName" /></td>
            <td><xsl:choose><xsl:when test="@ZDRS = -1">--</xsl:when><xsl:otherwise><xsl:value-of select="@ZDRS" /></xsl:otherwise></xsl:choose></td>
            <td><xsl:value-of select="@ZJRS" /></td>
          </tr>
        </xsl:for-each>
        <tr><td colspan="2"><xsl:value-of select="@GradeName" />小计</td><td><xsl:value-of select="@GradeZDRS" /></td><td><xsl:value-of select="@GradeZJRS" /></td></tr>
      </xsl:for-each>
      <tr><td colspan="2">合计</td><td><xsl:value-of select="*/@TotalZDRS" /></td><td><xsl:value-of select="*/@TotalZJRS" /></td></tr>
    </table>
  </xsl:template>
</xsl:stylesheet>
