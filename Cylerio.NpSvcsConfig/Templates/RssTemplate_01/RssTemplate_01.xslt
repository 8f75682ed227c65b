<?xml version="1.0" encoding="utf-8"?>
<!--
  The default template of new feed jobs: an RSS 2.0 feed to a CHNL 1002 channel, one slide for
  each item with its title and description as TEXT and its image enclosure as IMAGE.
-->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8"/>

  <xsl:template match="/">
    <xsl:text>CHNL 1002&#10;</xsl:text>
    <xsl:for-each select="rss/channel/item">
      <xsl:text>SLIDE 10&#10;</xsl:text>
      <xsl:call-template name="line">
        <xsl:with-param name="command" select="'TEXT'"/>
        <xsl:with-param name="value" select="normalize-space(title)"/>
      </xsl:call-template>
      <xsl:if test="normalize-space(description) != ''">
        <xsl:call-template name="line">
          <xsl:with-param name="command" select="'TEXT'"/>
          <xsl:with-param name="value" select="normalize-space(description)"/>
        </xsl:call-template>
      </xsl:if>
      <xsl:for-each select="enclosure[starts-with(@type, 'image')]">
        <xsl:call-template name="line">
          <xsl:with-param name="command" select="'IMAGE'"/>
          <xsl:with-param name="value" select="@url"/>
        </xsl:call-template>
      </xsl:for-each>
    </xsl:for-each>
  </xsl:template>

  <!-- One command with its string argument, a quote inside it written twice. -->
  <xsl:template name="line">
    <xsl:param name="command"/>
    <xsl:param name="value"/>
    <xsl:value-of select="$command"/>
    <xsl:text> "</xsl:text>
    <xsl:call-template name="quote">
      <xsl:with-param name="text" select="$value"/>
    </xsl:call-template>
    <xsl:text>"&#10;</xsl:text>
  </xsl:template>

  <xsl:template name="quote">
    <xsl:param name="text"/>
    <xsl:choose>
      <xsl:when test="contains($text, '&quot;')">
        <xsl:value-of select="substring-before($text, '&quot;')"/>
        <xsl:text>""</xsl:text>
        <xsl:call-template name="quote">
          <xsl:with-param name="text" select="substring-after($text, '&quot;')"/>
        </xsl:call-template>
      </xsl:when>
      <xsl:otherwise>
        <xsl:value-of select="$text"/>
      </xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
