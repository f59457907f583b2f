<?xml version="1.0" encoding="utf-8"?>
<!-- The ZoneVauReport part of the intermediate XML (DSReports.xml) as an HTML page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xsl"/>
  <xsl:template match="/">
    <xsl:call-template name="page">
      <xsl:with-param name="title">Zone and VAU Report</xsl:with-param>
      <xsl:with-param name="report">ZoneVauReport</xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
