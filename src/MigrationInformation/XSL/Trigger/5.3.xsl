<?xml version="1.0" encoding="utf-8"?>
<!-- Trigger rule 5.3 to the current format: format version 2.0 and an empty RTPath closing each
     condition (on loading, an empty RTPath stands for the first simulation measurement). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="text()[not(normalize-space())]"/>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="/TriggerRule/Header/Version">
    <Version>2.0</Version>
  </xsl:template>
  <xsl:template match="Condition">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
      <RTPath/>
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
