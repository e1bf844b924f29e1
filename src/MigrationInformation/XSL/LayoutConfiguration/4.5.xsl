<?xml version="1.0" encoding="utf-8"?>
<!-- Layout configuration 4.5 to the current format: format version 2.0 and a DataRecording section
     after the header, holding the defaults of a new configuration (no downsampling, 1000000 values). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="text()[not(normalize-space())]"/>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="/LayoutConfiguration/Header/Version">
    <Version>2.0</Version>
  </xsl:template>
  <xsl:template match="/LayoutConfiguration/Header">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
    <DataRecording>
      <Downsampling>1</Downsampling>
      <SignalBufferSize>1000000</SignalBufferSize>
    </DataRecording>
  </xsl:template>
</xsl:stylesheet>
