<?xml version="1.0" encoding="UTF-8"?>
<!-- Stage 2 of the parser: turns the stage-1 XML of one input file (XmlBuilder's file element)
     into the element the DOM manager keeps for it, in the bass namespace. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
	xmlns:bass="http://www.models.example/research/modeling/bass.html">
	<xsl:output method="xml" indent="no"/>

	<!-- The file element: bass:{kind} with its name, then status and references, then one child
	     per component. -->
	<xsl:template match="/file">
		<xsl:variable name="kind">
			<xsl:choose>
				<xsl:when test="@type='prj'">project</xsl:when>
				<xsl:when test="@type='fsh'">fish</xsl:when>
				<xsl:when test="@type='cmm'">community</xsl:when>
				<xsl:when test="@type='chm'">chemicalExposure</xsl:when>
				<xsl:when test="@type='prp'">chemicalProperty</xsl:when>
				<xsl:when test="@type='sim'">simulation</xsl:when>
				<xsl:otherwise>datFile</xsl:otherwise>
			</xsl:choose>
		</xsl:variable>
		<xsl:element name="bass:{$kind}">
			<xsl:attribute name="name"><xsl:value-of select="@name"/></xsl:attribute>
			<bass:status/>
			<bass:references/>
			<xsl:apply-templates select="*" mode="component"/>
		</xsl:element>
	</xsl:template>

	<!-- A component keeps its name; its order and comment move into the bass namespace. -->
	<xsl:template match="*" mode="component">
		<xsl:element name="bass:{local-name()}">
			<xsl:apply-templates select="@*" mode="component"/>
			<xsl:apply-templates select="node()"/>
		</xsl:element>
	</xsl:template>

	<xsl:template match="@order | @comment" mode="component">
		<xsl:attribute name="bass:{local-name()}"><xsl:value-of select="."/></xsl:attribute>
	</xsl:template>

	<xsl:template match="@*" mode="component">
		<xsl:copy/>
	</xsl:template>

	<!-- Comment lines are written as commentLine, as the comment-block editor saves them. -->
	<xsl:template match="commentline">
		<bass:commentLine num="{@num}"><xsl:value-of select="."/></bass:commentLine>
	</xsl:template>

	<!-- Everything inside a component keeps its name and attributes. -->
	<xsl:template match="*">
		<xsl:element name="bass:{local-name()}">
			<xsl:copy-of select="@*"/>
			<xsl:apply-templates select="node()"/>
		</xsl:element>
	</xsl:template>
</xsl:stylesheet>
