<?xml version="1.0" encoding="utf-8"?>
<!-- The entry data of XJView.aspx: one record (none: nothing entered) with its subjects' marks. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/">
    <xsl:choose>
      <xsl:when test="*/Record">
        <table>
          <xsl:for-each select="*/Record">
            <tr><td>录取编号：</td><td><xsl:value-of select="@EnrolNo" /></td></tr>
            <tr><td>毕业学校：</td><td><xsl:value-of select="@FromSchool" /></td></tr>
            <tr><td>入学成绩：</td><td><xsl:value-of select="@InMark" />（名次 <xsl:value-of select="@InMC" />，加分 <xsl:value-of select="@AddMark" />）</td></tr>
            <xsl:for-each select="InMarks">
              <tr><td><xsl:value-of select="@SubjectName" />：</td><td><xsl:value-of select="@InMark" /></td></tr>
            </xsl:for-each>
          </xsl:for-each>
        </table>
      </xsl:when>
      <xsl:otherwise><p>无入学登记信息</p></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
