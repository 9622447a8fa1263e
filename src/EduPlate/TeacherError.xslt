<?xml version="1.0" encoding="utf-8"?>
<!-- The lines of the uploaded list that can't be imported, as they stand. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />
  <xsl:template match="/">
    <p>以下各行有误，不会导入：</p>
    <table id="tbError" border="1">
      <xsl:for-each select="//Record">
        <tr><td><xsl:value-of select="@Text" /></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
