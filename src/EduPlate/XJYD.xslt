<?xml version="1.0" encoding="utf-8"?>
<!-- The class history of XJView.aspx: the student's stays in classes. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <table>
      <tr><th>班级</th><th>学号</th><th>进班方式</th><th>进班日期</th><th>离班方式</th><th>离班日期</th><th>说明</th></tr>
      <xsl:for-each select="*/Record">
        <tr><td><xsl:value-of select="@ClassName" /></td><td><xsl:value-of select="@StudentNo" /></td>
          <td><xsl:value-of select="@InClassTypeName" /></td><td><xsl:value-of select="@BeginDate" /></td>
          <td><xsl:value-of select="@OutClassTypeName" /></td><td><xsl:value-of select="@EndDate" /></td>
          <td><xsl:value-of select="@InRemark" /><xsl:text> </xsl:text><xsl:value-of select="@OutRemark" /></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
