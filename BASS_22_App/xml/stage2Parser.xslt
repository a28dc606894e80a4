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

	<!-- A data file's column definitions and data block become one time table, at the place of
	     its first column definition: a Definition per column and a Series entry per cell, the
	     row's comment on its first cell. -->
	<xsl:template match="dataColumnDef[1]" mode="component">
		<bass:timeTableData bass:order="{@order}">
			<xsl:for-each select="../dataColumnDef">
				<bass:Definition>
					<bass:Column><xsl:value-of select="@num"/></bass:Column>
					<bass:Name><xsl:value-of select="@name"/></bass:Name>
					<bass:Units><xsl:value-of select="@units"/></bass:Units>
					<bass:Selector><xsl:value-of select="@species"/></bass:Selector>
					<bass:Comment><xsl:value-of select="@comment"/></bass:Comment>
				</bass:Definition>
			</xsl:for-each>
			<xsl:for-each select="../dataBlock/dataRow/rowCell">
				<bass:Series>
					<bass:Column><xsl:value-of select="@num"/></bass:Column>
					<bass:Row><xsl:value-of select="../@num"/></bass:Row>
					<bass:Value><xsl:value-of select="."/></bass:Value>
					<xsl:if test="../@comment and not(preceding-sibling::rowCell)">
						<bass:Comment><xsl:value-of select="../@comment"/></bass:Comment>
					</xsl:if>
				</bass:Series>
			</xsl:for-each>
		</bass:timeTableData>
	</xsl:template>

	<xsl:template match="dataColumnDef | dataBlock" mode="component"/>

	<!-- The parameters of the commands that have an editor take the shape that editor reads. -->

	<xsl:template match="length_of_simulation/param[paramLabel]">
		<bass:simLength>
			<xsl:call-template name="attributes"/>
			<xsl:apply-templates select="rightside" mode="text"/>
		</bass:simLength>
	</xsl:template>

	<xsl:template match="summary_plots/param[awl] | annual_plots/param[awl]">
		<bass:plot awl="{awl}"><xsl:value-of select="paramLabel"/></bass:plot>
	</xsl:template>

	<xsl:template match="spawning_period/param[not(*)]">
		<xsl:call-template name="months"><xsl:with-param name="time" select="."/></xsl:call-template>
	</xsl:template>

	<!-- A labelled value, value or formula or file, named after its command. -->
	<xsl:template match="exposure/param[paramLabel] | temperature/param[paramLabel]
		| compositional_parameters/param[paramLabel] | morphometric_parameters/param[paramLabel]
		| terrestrial_insects/param[paramLabel] | physiological_parameters/param[paramLabel]
		| water_level/param[paramLabel] | biota/param[paramLabel] | zooplankton/param[paramLabel]
		| benthos/param[paramLabel] | phytoplankton/param[paramLabel] | periphyton/param[paramLabel]
		| ecological_parameters/param[paramLabel and not(classMin)]
		| habitat_parameters/param[paramLabel and not(classMin)]">
		<xsl:variable name="name" select="translate(local-name(..), '_', '')"/>
		<xsl:element name="bass:{$name}Parameter">
			<xsl:call-template name="attributes"/>
			<xsl:if test="@log"><xsl:attribute name="log"><xsl:value-of select="@log"/></xsl:attribute></xsl:if>
			<xsl:if test="@q10"><xsl:attribute name="temperature"><xsl:value-of select="@q10"/></xsl:attribute></xsl:if>
			<xsl:choose>
				<xsl:when test="rightside/include"><bass:include><xsl:value-of select="rightside/include"/></bass:include></xsl:when>
				<xsl:otherwise><xsl:call-template name="value"/></xsl:otherwise>
			</xsl:choose>
			<xsl:element name="bass:{$name}Label"><xsl:value-of select="paramLabel"/></xsl:element>
		</xsl:element>
	</xsl:template>

	<!-- A value for one species, and for metabolism its daughter chemical. -->
	<xsl:template match="nonfish_bcf/param[species] | lethality/param[species] | metabolism/param[species]">
		<bass:speciesInteraction species="{species}">
			<xsl:call-template name="attributes"/>
			<xsl:if test="daughter"><xsl:attribute name="chemical"><xsl:value-of select="daughter"/></xsl:attribute></xsl:if>
			<xsl:call-template name="value"/>
		</bass:speciesInteraction>
	</xsl:template>

	<xsl:template match="feeding_options/param[classMin]">
		<bass:feedingParam>
			<xsl:call-template name="comment"/>
			<bass:feedingOptions><xsl:apply-templates select="rightside" mode="text"/></bass:feedingOptions>
			<xsl:call-template name="class"/>
		</bass:feedingParam>
	</xsl:template>

	<!-- Diet values of one class and time go together, one prey each. -->
	<xsl:key name="diet" match="ecological_parameters/param[classMin]"
		use="concat(generate-id(..), '|', classMin, '|', classType, '|', classUnits, '|', classMax, '|', time)"/>

	<xsl:template match="ecological_parameters/param[classMin]">
		<xsl:variable name="group" select="key('diet', concat(generate-id(..), '|', classMin, '|', classType, '|', classUnits, '|', classMax, '|', time))"/>
		<xsl:if test="generate-id() = generate-id($group[1])">
			<bass:dietParam>
				<xsl:call-template name="class"/>
				<xsl:if test="time">
					<xsl:call-template name="months"><xsl:with-param name="time" select="time"/></xsl:call-template>
				</xsl:if>
				<xsl:for-each select="$group">
					<bass:dietPrey preyType="{paramLabel}"><xsl:apply-templates select="rightside" mode="text"/></bass:dietPrey>
				</xsl:for-each>
			</bass:dietParam>
		</xsl:if>
	</xsl:template>

	<xsl:template match="habitat_parameters/param[classMin]">
		<bass:tempprefparameter>
			<xsl:call-template name="comment"/>
			<xsl:call-template name="class"/>
			<xsl:call-template name="value"/>
		</bass:tempprefparameter>
	</xsl:template>

	<xsl:template match="fishery_parameters/param[stockingAge | stockingWt | stockingSeason | fisherySchedule]">
		<bass:stockingParameter>
			<xsl:call-template name="attributes"/>
			<bass:stockingAge units="{stockingAge/@units}"><xsl:value-of select="stockingAge"/></bass:stockingAge>
			<bass:stockingWt units="{stockingWt/@units}"><xsl:value-of select="stockingWt"/></bass:stockingWt>
			<bass:stockingSeason><xsl:value-of select="stockingSeason"/></bass:stockingSeason>
			<bass:fisherySchedule><xsl:value-of select="fisherySchedule"/></bass:fisherySchedule>
			<bass:numericValue><xsl:apply-templates select="rightside" mode="text"/></bass:numericValue>
		</bass:stockingParameter>
	</xsl:template>

	<xsl:template match="fishery_parameters/param[classMin]">
		<bass:harvestParameter>
			<xsl:call-template name="attributes"/>
			<xsl:call-template name="class"/>
			<bass:harvestSeason><xsl:value-of select="time"/></bass:harvestSeason>
			<bass:stringValue><xsl:apply-templates select="rightside" mode="text"/></bass:stringValue>
		</bass:harvestParameter>
	</xsl:template>

	<xsl:template match="initial_conditions/param[paramLabel]">
		<bass:initialConditionsParam name="{paramLabel}">
			<xsl:call-template name="attributes"/>
			<bass:numberList>
				<xsl:for-each select="rightside/arrayItem">
					<xsl:if test="position() &gt; 1"><xsl:text> </xsl:text></xsl:if>
					<xsl:value-of select="."/>
				</xsl:for-each>
				<xsl:if test="not(rightside/arrayItem)"><xsl:value-of select="rightside"/></xsl:if>
			</bass:numberList>
		</bass:initialConditionsParam>
	</xsl:template>

	<!-- Parts of the shapes above. -->
	<xsl:template name="comment">
		<xsl:if test="@comment"><xsl:attribute name="bass:comment"><xsl:value-of select="@comment"/></xsl:attribute></xsl:if>
	</xsl:template>

	<xsl:template name="attributes">
		<xsl:if test="@units"><xsl:attribute name="units"><xsl:value-of select="@units"/></xsl:attribute></xsl:if>
		<xsl:call-template name="comment"/>
	</xsl:template>

	<xsl:template name="value">
		<bass:paramValue>
			<xsl:choose>
				<xsl:when test="rightside/numeric"><bass:numericValue><xsl:value-of select="rightside/numeric"/></bass:numericValue></xsl:when>
				<xsl:otherwise><bass:formulaValue><xsl:apply-templates select="rightside" mode="text"/></bass:formulaValue></xsl:otherwise>
			</xsl:choose>
		</bass:paramValue>
	</xsl:template>

	<xsl:template name="class">
		<bass:selectionClass awl="{classType}" units="{classUnits}">
			<bass:selectionClassMin><xsl:value-of select="classMin"/></bass:selectionClassMin>
			<bass:selectionClassMax><xsl:value-of select="classMax"/></bass:selectionClassMax>
		</bass:selectionClass>
	</xsl:template>

	<!-- "april-june" is from april to june; a single month begins and ends the time. -->
	<xsl:template name="months">
		<xsl:param name="time"/>
		<bass:selectionTime>
			<bass:startMonth><xsl:value-of select="normalize-space(substring-before(concat($time, '-'), '-'))"/></bass:startMonth>
			<bass:endMonth>
				<xsl:choose>
					<xsl:when test="contains($time, '-')"><xsl:value-of select="normalize-space(substring-after($time, '-'))"/></xsl:when>
					<xsl:otherwise><xsl:value-of select="normalize-space($time)"/></xsl:otherwise>
				</xsl:choose>
			</bass:endMonth>
		</bass:selectionTime>
	</xsl:template>

	<!-- A right side as it was written: a number, file(name), {a,b} or a formula. -->
	<xsl:template match="rightside" mode="text">
		<xsl:choose>
			<xsl:when test="include"><xsl:value-of select="concat('file(', include, ')')"/></xsl:when>
			<xsl:when test="arrayItem">
				<xsl:text>{</xsl:text>
				<xsl:for-each select="arrayItem">
					<xsl:if test="position() &gt; 1"><xsl:text>,</xsl:text></xsl:if>
					<xsl:value-of select="."/>
				</xsl:for-each>
				<xsl:text>}</xsl:text>
			</xsl:when>
			<xsl:otherwise><xsl:value-of select="."/></xsl:otherwise>
		</xsl:choose>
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
