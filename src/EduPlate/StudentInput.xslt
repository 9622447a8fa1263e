<?xml version="1.0" encoding="utf-8"?>
<!-- The rows of StudentInput.aspx ready to import, by class: a class with ID -1 is created on import. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Welsara">
    <xsl:for-each select="Class">
      <p>
        <xsl:value-of select="@Name" />
        <xsl:if test="@ID &lt;= 0">（新建班级）</xsl:if>
        ：<xsl:value-of select="count(Record)" />人
      </p>
      <table border="1">
        <tr><th>学号</th><th>姓名</th><th>统一编号</th><th>性别</th><th>出生日期</th><th>借读</th></tr>
        <xsl:for-each select="Record">
          <tr>
            <td><xsl:value-of select="@StudentNo" /></td>
            <td><xsl:value-of select="@StudentName" /></td>
            <td><xsl:value-of select="@TYBH" /></td>
            <td><xsl:choose><xsl:when test="@Sex = 1">男</xsl:when><xsl:otherwise>女</xsl:otherwise></xsl:choose></td>
            <td><xsl:value-of select="@Birthday" /></td>
            <td><xsl:choose><xsl:when test="@IsJieDu = 1">本市借读</xsl:when><xsl:when test="@IsJieDu = 2">外省借读</xsl:when><xsl:otherwise>否</xsl:otherwise></xsl:choose></td>
          </tr>
        </xsl:for-each>
      </table>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
