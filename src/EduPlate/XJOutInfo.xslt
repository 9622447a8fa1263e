<?xml version="1.0" encoding="utf-8"?>
<!-- The leaving data of XJView.aspx: one record (none: not left) with its subjects' marks. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <xsl:choose>
      <xsl:when test="*/Record">
        <table>
          <xsl:for-each select="*/Record">
            <tr><td>离校日期：</td><td><xsl:value-of select="@OutDate" /></td></tr>
            <tr><td>去向：</td><td><xsl:value-of select="@ToSchool" /></td></tr>
            <tr><td>毕业证号：</td><td><xsl:value-of select="@GraduateNo" /></td></tr>
            <xsl:for-each select="OutMarks">
              <tr><td><xsl:value-of select="@SubjectName" />：</td><td><xsl:value-of select="@OutMark" /></td></tr>
            </xsl:for-each>
          </xsl:for-each>
        </table>
      </xsl:when>
      <xsl:otherwise><p>无离校登记信息</p></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
