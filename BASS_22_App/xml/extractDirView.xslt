<?xml version="1.0" encoding="UTF-8"?>
<!-- The directory view's tree: one element per folder and file of the model folder, nested as on
     disk, each with the name shown and the path (its XPath in the DOM) that becomes the node's
     tag. Paths leave out the root step, whose name is the folder's full path. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
	xmlns:bass="http://www.models.example/research/modeling/bass.html">
	<xsl:output method="xml" indent="no"/>
	<xsl:variable name="quote">'</xsl:variable>

	<xsl:template match="/">
		<tree>
			<xsl:apply-templates select="bass:fragment/bass:bass/*[@name]">
				<xsl:with-param name="parent" select="'/'"/>
			</xsl:apply-templates>
		</tree>
	</xsl:template>

	<xsl:template match="*">
		<xsl:param name="parent"/>
		<xsl:variable name="path" select="concat($parent, '/bass:', local-name(), '[@name=', $quote, @name, $quote, ']')"/>
		<node name="{@name}" path="{$path}">
			<xsl:apply-templates select="bass:directory | *[@name and bass:status]">
				<xsl:with-param name="parent" select="$path"/>
			</xsl:apply-templates>
		</node>
	</xsl:template>
</xsl:stylesheet>
