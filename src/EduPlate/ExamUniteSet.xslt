<?xml version="1.0" encoding="utf-8"?>
<!-- The paper of ExamUniteSet.aspx: each big question with its name, full mark and small questions,
     as inputs that the page's script (ECCSubmit) reads. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Welsara">
    <div id="dxt" data-exams="{@Exams_ID}" data-course="{@Course_ID}">
      <xsl:for-each select="DT">
        <p data-dth="{@DTH}">
          <xsl:value-of select="@DTH2" />
          名称<input name="DTName" value="{@DTName}" />
          满分<input name="DTFullMark" size="4" value="{@FullMark}" />
          小题数<input name="XTS" size="4" value="{count(XT)}" onchange="XTSChanged(this)" />
          <span>
            <xsl:for-each select="XT">
              <span data-origin="{@OriginXTH}">
                <xsl:text> </xsl:text><input name="XTH2" size="4" value="{@XTH2}" />分值<input name="XTFullMark" size="4" value="{@FullMark}" />
              </span>
            </xsl:for-each>
          </span>
        </p>
      </xsl:for-each>
    </div>
  </xsl:template>
</xsl:stylesheet>
