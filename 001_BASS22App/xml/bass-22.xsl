<?xml version="1.0" encoding="UTF-8"?>
<!-- Writes one file of the DOM (bass:fragment > bass:{kind}) back as input-file text, in the
     grammar FileParser reads: '!' comments, '#' includes, '/' commands with '&' continuation
     lines, '/n' column definitions and a '/start_data' block. Components come in bass:order. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
	xmlns:bass="http://www.models.example/research/modeling/bass.html">
	<xsl:output method="text"/>
	<xsl:variable name="nl" select="'&#10;'"/>

	<xsl:template match="/">
		<xsl:for-each select="*/*/*[@bass:order]">
			<xsl:sort select="@bass:order" data-type="number"/>
			<xsl:apply-templates select="."/>
		</xsl:for-each>
	</xsl:template>

	<!-- A line comment: ' !' and the text after the '!' as it was read. -->
	<xsl:template name="comment">
		<xsl:param name="text"/>
		<xsl:if test="string($text) != ''">
			<xsl:value-of select="concat(' !', $text)"/>
		</xsl:if>
	</xsl:template>

	<!-- A blank line after a comment block or a data block ends it. -->
	<xsl:template match="bass:commentBlock">
		<xsl:for-each select="bass:commentLine">
			<xsl:value-of select="concat('!', ., $nl)"/>
		</xsl:for-each>
		<xsl:value-of select="$nl"/>
	</xsl:template>

	<xsl:template match="bass:include">
		<xsl:value-of select="concat('#include ', &quot;'&quot;, normalize-space(.), &quot;'&quot;)"/>
		<xsl:call-template name="comment"><xsl:with-param name="text" select="@bass:comment"/></xsl:call-template>
		<xsl:value-of select="$nl"/>
	</xsl:template>

	<xsl:template match="bass:dataColumnDef">
		<xsl:value-of select="concat('/', @num, ' ', @name, '[', @units, ']')"/>
		<xsl:if test="@species">
			<xsl:value-of select="concat(' (', @species, ')')"/>
		</xsl:if>
		<xsl:call-template name="comment"><xsl:with-param name="text" select="@bass:comment"/></xsl:call-template>
		<xsl:value-of select="$nl"/>
	</xsl:template>

	<xsl:template match="bass:dataBlock">
		<xsl:value-of select="concat('/start_data', $nl)"/>
		<xsl:for-each select="bass:dataRow">
			<xsl:for-each select="bass:rowCell">
				<xsl:if test="position() &gt; 1"><xsl:text> </xsl:text></xsl:if>
				<xsl:value-of select="."/>
			</xsl:for-each>
			<xsl:call-template name="comment"><xsl:with-param name="text" select="@comment"/></xsl:call-template>
			<xsl:value-of select="$nl"/>
		</xsl:for-each>
		<xsl:value-of select="$nl"/>
	</xsl:template>

	<!-- A command: the parameters without a comment that come first share the command line;
	     each later one gets a continuation line of its own that carries its comment. -->
	<xsl:template match="*">
		<xsl:variable name="first" select="bass:param[not(@comment != '' or preceding-sibling::bass:param[@comment != ''])]"/>
		<xsl:variable name="rest" select="bass:param[@comment != '' or preceding-sibling::bass:param[@comment != '']]"/>
		<xsl:value-of select="concat('/', local-name())"/>
		<xsl:for-each select="$first">
			<xsl:choose>
				<xsl:when test="position() = 1"><xsl:text> </xsl:text></xsl:when>
				<xsl:otherwise><xsl:text>; </xsl:text></xsl:otherwise>
			</xsl:choose>
			<xsl:apply-templates select="." mode="param"/>
		</xsl:for-each>
		<xsl:if test="$rest"><xsl:text> &amp;</xsl:text></xsl:if>
		<xsl:call-template name="comment"><xsl:with-param name="text" select="@bass:comment"/></xsl:call-template>
		<xsl:value-of select="$nl"/>
		<xsl:for-each select="$rest">
			<xsl:text>    </xsl:text>
			<xsl:apply-templates select="." mode="param"/>
			<xsl:if test="position() != last()"><xsl:text>; &amp;</xsl:text></xsl:if>
			<xsl:call-template name="comment"><xsl:with-param name="text" select="@comment"/></xsl:call-template>
			<xsl:value-of select="$nl"/>
		</xsl:for-each>
	</xsl:template>

	<!-- A parameter: plain text, or [log(]label[(…)][[units]][)][=value]. -->
	<xsl:template match="bass:param" mode="param">
		<xsl:choose>
			<xsl:when test="bass:paramLabel">
				<xsl:if test="@log"><xsl:value-of select="concat(@log, '(')"/></xsl:if>
				<xsl:value-of select="bass:paramLabel"/>
				<xsl:call-template name="parens"/>
				<xsl:if test="@units"><xsl:value-of select="concat('[', @units, ']')"/></xsl:if>
				<xsl:if test="@log"><xsl:text>)</xsl:text></xsl:if>
				<xsl:apply-templates select="bass:rightside"/>
			</xsl:when>
			<xsl:otherwise>
				<xsl:value-of select="."/>
			</xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<!-- What the parser reads from the parentheses after a label. -->
	<xsl:template name="parens">
		<xsl:choose>
			<xsl:when test="bass:species">
				<xsl:value-of select="concat('(', bass:species)"/>
				<xsl:if test="bass:daughter"><xsl:value-of select="concat(',', bass:daughter)"/></xsl:if>
				<xsl:text>)</xsl:text>
			</xsl:when>
			<xsl:when test="bass:awl">
				<xsl:value-of select="concat('(', bass:awl, ')')"/>
			</xsl:when>
			<xsl:when test="bass:classMin">
				<xsl:value-of select="concat('(', bass:classMin, '&lt;', bass:classType, '[', bass:classUnits, ']&lt;', bass:classMax)"/>
				<xsl:if test="bass:time"><xsl:value-of select="concat(',', bass:time)"/></xsl:if>
				<xsl:text>)</xsl:text>
			</xsl:when>
			<xsl:when test="bass:stockingAge | bass:stockingWt | bass:stockingSeason | bass:fisherySchedule">
				<xsl:text>(</xsl:text>
				<xsl:for-each select="bass:stockingAge | bass:stockingWt | bass:stockingSeason | bass:fisherySchedule">
					<xsl:if test="position() &gt; 1"><xsl:text>,</xsl:text></xsl:if>
					<xsl:choose>
						<xsl:when test="self::bass:stockingAge">age</xsl:when>
						<xsl:when test="self::bass:stockingWt">size</xsl:when>
						<xsl:when test="self::bass:stockingSeason">season</xsl:when>
						<xsl:otherwise>frequency</xsl:otherwise>
					</xsl:choose>
					<xsl:if test="@units"><xsl:value-of select="concat('[', @units, ']')"/></xsl:if>
					<xsl:value-of select="concat('=', .)"/>
				</xsl:for-each>
				<xsl:text>)</xsl:text>
			</xsl:when>
			<xsl:when test="@q10">
				<xsl:value-of select="concat('(', @q10, ')')"/>
			</xsl:when>
		</xsl:choose>
	</xsl:template>

	<xsl:template match="bass:rightside">
		<xsl:text>=</xsl:text>
		<xsl:choose>
			<xsl:when test="bass:include"><xsl:value-of select="concat('file(', bass:include, ')')"/></xsl:when>
			<xsl:when test="bass:arrayItem">
				<xsl:text>{</xsl:text>
				<xsl:for-each select="bass:arrayItem">
					<xsl:if test="position() &gt; 1"><xsl:text>,</xsl:text></xsl:if>
					<xsl:value-of select="."/>
				</xsl:for-each>
				<xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:otherwise><xsl:value-of select="."/></xsl:otherwise>
		</xsl:choose>
	</xsl:template>
</xsl:stylesheet>
