<?xml version="1.0" encoding="utf-8"?>
<!-- The teachers read from the uploaded list, by group; a group with ID -1 is not there yet and
     is added on import. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />
  <xsl:template match="/">
    <table id="tbInput" border="1">
      <tr><th>教研组</th><th>编号</th><th>姓名</th><th>性别</th><th>登录账号</th></tr>
      <xsl:for-each select="//TRGroup">
        <xsl:variable name="group">
          <xsl:value-of select="@Name" />
          <xsl:if test="@ID = '-1'">（新建）</xsl:if>
        </xsl:variable>
        <xsl:for-each select="Record">
          <tr>
            <td><xsl:value-of select="$group" /></td>
            <td><xsl:value-of select="@TeacherNo" /></td>
            <td><xsl:value-of select="@TeacherName" /></td>
            <td><xsl:choose><xsl:when test="@Sex = '1'">男</xsl:when><xsl:otherwise>女</xsl:otherwise></xsl:choose></td>
            <td><xsl:value-of select="@LoginID" /></td>
          </tr>
        </xsl:for-each>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
