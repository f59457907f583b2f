<?xml version="1.0" encoding="utf-8"?>
<!-- Shared by the report styles: the page head with each system's details, and a plain rendering
     of a report's elements (a group is a heading over its items; a leaf is a row of name and
     value; the Base64 JPEG leaves (ScreenShot, ImageMask, *ScheduleImage) are shown as images). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes"/>

  <xsl:template name="page">
    <xsl:param name="title"/>
    <xsl:param name="report"/>
    <html>
      <head>
        <title><xsl:value-of select="$title"/></title>
        <style>table{border-collapse:collapse}th,td{border:1px solid #999;padding:2px 6px;text-align:left}</style>
      </head>
      <body>
        <h1><xsl:value-of select="$title"/></h1>
        <p>Created: <xsl:value-of select="/Systems/ReportCreatedAt"/></p>
        <xsl:for-each select="/Systems/System[Reports/*[name() = $report]]">
          <h2><xsl:value-of select="Name"/> (<xsl:value-of select="IPAddress"/>)</h2>
          <xsl:apply-templates select="Reports/*[name() = $report]"/>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="*[*]">
    <div>
      <h3><xsl:value-of select="name()"/></h3>
      <xsl:if test="*[not(*)]">
        <table>
          <xsl:apply-templates select="*[not(*)]"/>
        </table>
      </xsl:if>
      <xsl:apply-templates select="*[*]"/>
    </div>
  </xsl:template>

  <xsl:template match="*[not(*)]">
    <tr>
      <th><xsl:value-of select="name()"/></th>
      <td>
        <xsl:choose>
          <xsl:when test="(name() = 'ScreenShot' or name() = 'ImageMask' or contains(name(), 'ScheduleImage')) and string(.) != ''">
            <img src="data:image/jpeg;base64,{.}"/>
          </xsl:when>
          <xsl:otherwise><xsl:value-of select="."/></xsl:otherwise>
        </xsl:choose>
      </td>
    </tr>
  </xsl:template>
</xsl:stylesheet>
