<?xml version="1.0" encoding="utf-8"?>
<!-- XJExport.aspx: the uploaded templates (Row) and the grade's classes (Col), each with a tick box that setResult() reads. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <p>模板：
      <xsl:for-each select="*/Row">
        <input type="checkbox" name="cbTemplate" value="{@FileName}" /><a href="{@FilePath}"><xsl:value-of select="@FileName" /></a><xsl:text> </xsl:text>
      </xsl:for-each>
      <xsl:if test="not(*/Row)">未上传模板</xsl:if>
    </p>
    <p>班级：
      <xsl:for-each select="*/Col">
        <input type="checkbox" name="cbClass" value="{@CID}" /><xsl:value-of select="@CName" /><xsl:text> </xsl:text>
      </xsl:for-each>
      <xsl:if test="not(*/Col)">该年级没有班级</xsl:if>
    </p>
  </xsl:template>
</xsl:stylesheet>
