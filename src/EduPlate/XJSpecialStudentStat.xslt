<?xml version="1.0" encoding="utf-8"?>
<!-- XJSpecialStudentStat.aspx: one column per statistic (Record), its total first, then per school
     type a row that spans the rows of its grades (Count: the school type's row and its grades'). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:variable name="records" select="/*/Record" />
  <xsl:template match="/">
    <table border="1">
      <tr><th colspan="2">年级</th><xsl:for-each select="$records"><th><xsl:value-of select="@Text" /></th></xsl:for-each></tr>
      <tr><td colspan="2">合计</td><xsl:for-each select="$records"><td><xsl:value-of select="@Total" /></td></xsl:for-each></tr>
      <xsl:for-each select="*/School">
        <xsl:variable name="school" select="generate-id()" />
        <tr><td rowspan="{@Count}"><xsl:value-of select="@Text" /></td></tr>
        <xsl:for-each select="following-sibling::Grade[generate-id(preceding-sibling::School[1]) = $school]">
          <xsl:variable name="name" select="concat('Grade', @Value)" />
          <tr><td><xsl:value-of select="@Text" /></td>
            <xsl:for-each select="$records"><td><xsl:value-of select="@*[name() = $name]" /></td></xsl:for-each>
          </tr>
        </xsl:for-each>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
