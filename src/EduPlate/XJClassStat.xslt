<?xml version="1.0" encoding="utf-8"?>
<!-- XJClassStat.aspx: per class-size band (the total first) the number of classes of each grade,
     the grades under their school type. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <table border="1">
      <tr><th rowspan="2">班额</th><th rowspan="2">合计</th>
        <xsl:for-each select="*/School[@Count &gt; 0]"><th colspan="{@Count}"><xsl:value-of select="@Text" /></th></xsl:for-each>
      </tr>
      <tr><xsl:for-each select="*/Grade"><th><xsl:value-of select="@Text" /></th></xsl:for-each></tr>
      <xsl:for-each select="*/Record">
        <tr><xsl:for-each select="@*"><td><xsl:value-of select="." /></td></xsl:for-each></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
