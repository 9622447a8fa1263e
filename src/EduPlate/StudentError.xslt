<?xml version="1.0" encoding="utf-8"?>
<!-- The rows of StudentInput.aspx that can't be imported, as they stand in the file. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Welsara">
    <p>以下数据有误，不能导入：</p>
    <table border="1">
      <xsl:for-each select="Record">
        <tr><td><xsl:value-of select="@Text" /></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
