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

	<!-- A line comment: ' !' and the text after the '!' as it was read; a comment that an editor
	     saved trimmed gets a space after the '!'. -->
	<xsl:template name="comment">
		<xsl:param name="text"/>
		<xsl:if test="string($text) != ''">
			<xsl:value-of select="concat(' !', substring(' ', 1, number(not(starts-with($text, ' ')))), $text)"/>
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

	<!-- A time table: a '/n' line per column definition, then its series row by row. -->
	<xsl:key name="row" match="bass:Series" use="concat(generate-id(..), '|', bass:Row)"/>

	<xsl:template match="bass:timeTableData">
		<xsl:for-each select="bass:Definition">
			<xsl:sort select="bass:Column" data-type="number"/>
			<xsl:value-of select="concat('/', bass:Column, ' ', bass:Name, '[', bass:Units, ']')"/>
			<xsl:if test="string(bass:Selector) != ''">
				<xsl:value-of select="concat(' (', bass:Selector, ')')"/>
			</xsl:if>
			<xsl:call-template name="comment"><xsl:with-param name="text" select="bass:Comment"/></xsl:call-template>
			<xsl:value-of select="$nl"/>
		</xsl:for-each>
		<xsl:value-of select="concat('/start_data', $nl)"/>
		<xsl:for-each select="bass:Series[generate-id() = generate-id(key('row', concat(generate-id(..), '|', bass:Row))[1])]">
			<xsl:sort select="bass:Row" data-type="number"/>
			<xsl:variable name="cells" select="key('row', concat(generate-id(..), '|', bass:Row))"/>
			<xsl:for-each select="$cells">
				<xsl:sort select="bass:Column" data-type="number"/>
				<xsl:if test="position() &gt; 1"><xsl:text> </xsl:text></xsl:if>
				<xsl:value-of select="bass:Value"/>
			</xsl:for-each>
			<xsl:call-template name="comment"><xsl:with-param name="text" select="$cells/bass:Comment"/></xsl:call-template>
			<xsl:value-of select="$nl"/>
		</xsl:for-each>
		<xsl:value-of select="$nl"/>
	</xsl:template>

	<!-- A command: the parameters without a comment that come first share the command line;
	     each later one gets a continuation line of its own that carries its comment. -->
	<xsl:template match="*">
		<xsl:variable name="first" select="*[not((@comment | @bass:comment) != '' or preceding-sibling::*[(@comment | @bass:comment) != ''])]"/>
		<xsl:variable name="rest" select="*[(@comment | @bass:comment) != '' or preceding-sibling::*[(@comment | @bass:comment) != '']]"/>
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
			<xsl:call-template name="comment"><xsl:with-param name="text" select="@comment | @bass:comment"/></xsl:call-template>
			<xsl:value-of select="$nl"/>
		</xsl:for-each>
	</xsl:template>

	<!-- The shapes of the command editors, written as the parameters they were read from. -->
	<xsl:template match="bass:simLength" mode="param">
		<xsl:text>length</xsl:text>
		<xsl:call-template name="units"/>
		<xsl:value-of select="concat('=', .)"/>
	</xsl:template>

	<xsl:template match="bass:plot" mode="param">
		<xsl:value-of select="concat(normalize-space(.), '(', @awl, ')')"/>
	</xsl:template>

	<xsl:template match="bass:selectionTime" mode="param">
		<xsl:value-of select="concat(bass:startMonth, '-', bass:endMonth)"/>
	</xsl:template>

	<xsl:template match="*[bass:paramValue or bass:include][*[last()][substring(local-name(), string-length(local-name()) - 4) = 'Label']]" mode="param">
		<xsl:if test="@log"><xsl:value-of select="concat(@log, '(')"/></xsl:if>
		<xsl:value-of select="*[last()]"/>
		<xsl:if test="@temperature"><xsl:value-of select="concat('(', @temperature, ')')"/></xsl:if>
		<xsl:call-template name="units"/>
		<xsl:if test="@log"><xsl:text>)</xsl:text></xsl:if>
		<xsl:text>=</xsl:text>
		<xsl:choose>
			<xsl:when test="bass:include"><xsl:value-of select="concat('file(', bass:include, ')')"/></xsl:when>
			<xsl:otherwise><xsl:value-of select="bass:paramValue"/></xsl:otherwise>
		</xsl:choose>
	</xsl:template>

	<!-- The label of a per-species value is that of its command. -->
	<xsl:template match="bass:speciesInteraction" mode="param">
		<xsl:choose>
			<xsl:when test="parent::bass:lethality">lc50</xsl:when>
			<xsl:when test="parent::bass:metabolism">km</xsl:when>
			<xsl:otherwise>bcf</xsl:otherwise>
		</xsl:choose>
		<xsl:value-of select="concat('(', @species)"/>
		<xsl:if test="@chemical and @chemical != 'none'"><xsl:value-of select="concat(',', @chemical)"/></xsl:if>
		<xsl:text>)</xsl:text>
		<xsl:call-template name="units"/>
		<xsl:value-of select="concat('=', bass:paramValue)"/>
	</xsl:template>

	<xsl:template match="bass:feedingParam" mode="param">
		<xsl:text>model</xsl:text>
		<xsl:apply-templates select="bass:selectionClass"/>
		<xsl:value-of select="concat('=', bass:feedingOptions)"/>
	</xsl:template>

	<!-- One diet value per prey, the prey as its label. -->
	<xsl:template match="bass:dietParam" mode="param">
		<xsl:for-each select="bass:dietPrey">
			<xsl:if test="position() &gt; 1"><xsl:text>; </xsl:text></xsl:if>
			<xsl:value-of select="@preyType"/>
			<xsl:apply-templates select="../bass:selectionClass"/>
			<xsl:value-of select="concat('=', .)"/>
		</xsl:for-each>
	</xsl:template>

	<xsl:template match="bass:tempprefparameter" mode="param">
		<xsl:text>temp_pref</xsl:text>
		<xsl:apply-templates select="bass:selectionClass"/>
		<xsl:value-of select="concat('=', bass:paramValue)"/>
	</xsl:template>

	<xsl:template match="bass:stockingParameter" mode="param">
		<xsl:text>stocking(age</xsl:text>
		<xsl:call-template name="units"><xsl:with-param name="units" select="bass:stockingAge/@units"/></xsl:call-template>
		<xsl:value-of select="concat('=', bass:stockingAge, ',size')"/>
		<xsl:call-template name="units"><xsl:with-param name="units" select="bass:stockingWt/@units"/></xsl:call-template>
		<xsl:value-of select="concat('=', bass:stockingWt, ',season=', bass:stockingSeason, ',frequency=', bass:fisherySchedule, ')')"/>
		<xsl:call-template name="units"/>
		<xsl:value-of select="concat('=', bass:numericValue)"/>
	</xsl:template>

	<xsl:template match="bass:harvestParameter" mode="param">
		<xsl:text>harvest</xsl:text>
		<xsl:apply-templates select="bass:selectionClass"/>
		<xsl:call-template name="units"/>
		<xsl:value-of select="concat('=', bass:stringValue)"/>
	</xsl:template>

	<xsl:template match="bass:initialConditionsParam" mode="param">
		<xsl:value-of select="@name"/>
		<xsl:call-template name="units"/>
		<xsl:value-of select="concat('={', translate(normalize-space(bass:numberList), ' ', ','), '}')"/>
	</xsl:template>

	<!-- A class, with the time of its diet or harvest: (min<w[g]<max[,time]). -->
	<xsl:template match="bass:selectionClass">
		<xsl:value-of select="concat('(', bass:selectionClassMin, '&lt;', @awl, '[', @units, ']&lt;', bass:selectionClassMax)"/>
		<xsl:for-each select="../bass:selectionTime">
			<xsl:value-of select="concat(',', bass:startMonth, '-', bass:endMonth)"/>
		</xsl:for-each>
		<xsl:if test="string(../bass:harvestSeason) != ''">
			<xsl:value-of select="concat(',', ../bass:harvestSeason)"/>
		</xsl:if>
		<xsl:text>)</xsl:text>
	</xsl:template>

	<xsl:template name="units">
		<xsl:param name="units" select="@units"/>
		<xsl:if test="string($units) != ''"><xsl:value-of select="concat('[', $units, ']')"/></xsl:if>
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
