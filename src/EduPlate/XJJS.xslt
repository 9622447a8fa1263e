<?xml version="1.0" encoding="utf-8"?>
<!-- The teachers of XJView.aspx: each term of the student's classes with its head teacher and
     subject teachers (the root is empty when the class has no terms). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <table>
      <xsl:for-each select="*/Record">
        <tr><td><xsl:value-of select="@STermName" />：</td>
          <td><xsl:for-each select="Subject"><xsl:value-of select="@SubjectName" />
            <xsl:text> </xsl:text><xsl:value-of select="@UserName" /><xsl:text>；</xsl:text></xsl:for-each></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
