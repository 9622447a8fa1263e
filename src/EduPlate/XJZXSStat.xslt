<?xml version="1.0" encoding="utf-8"?>
<!-- XJZXSStat.aspx: the enrolled students of the school type, the total and the girls first, then
     per age band; the total, the girls and each standard grade as columns. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <table border="1">
      <tr><th rowspan="2">年龄</th><th colspan="{*/@Colspan}">在校学生数</th></tr>
      <tr><th>合计</th><th>其中女</th>
        <xsl:for-each select="*/Grade"><th><xsl:value-of select="@Text" /></th></xsl:for-each>
      </tr>
      <xsl:for-each select="*/Record">
        <tr><xsl:for-each select="@*"><td><xsl:value-of select="." /></td></xsl:for-each></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
