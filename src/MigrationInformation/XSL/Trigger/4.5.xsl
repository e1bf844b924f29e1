<?xml version="1.0" encoding="utf-8"?>
<!-- Trigger rule 4.5 to the next version: format version 1.1. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="text()[not(normalize-space())]"/>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="/TriggerRule/Header/Version">
    <Version>1.1</Version>
  </xsl:template>
</xsl:stylesheet>
