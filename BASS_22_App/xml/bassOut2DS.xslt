<?xml version="1.0" encoding="UTF-8"?>
<!-- Turns the model's output (<project>.xml) into the data set of plots.xsd that the plot window
     reads: species, chemicals, units, one Time row per day, species and cohort, and one ChemTime
     row per chemical of each. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
	<xsl:output method="xml" indent="no"/>

	<xsl:template match="/bassOutput">
		<PlotData>
			<xsl:for-each select="species">
				<Species><ID><xsl:value-of select="@id"/></ID><Name><xsl:value-of select="@name"/></Name></Species>
			</xsl:for-each>
			<xsl:for-each select="chemical">
				<Chemical><ID><xsl:value-of select="@id"/></ID><Name><xsl:value-of select="@name"/></Name></Chemical>
			</xsl:for-each>
			<xsl:for-each select="units">
				<Units><UnitName><xsl:value-of select="@variable"/></UnitName><UnitValue><xsl:value-of select="@value"/></UnitValue></Units>
			</xsl:for-each>
			<xsl:for-each select="record">
				<Time>
					<Time><xsl:value-of select="@day"/></Time>
					<SPID><xsl:value-of select="@species"/></SPID>
					<CohortNumber><xsl:value-of select="@cohort"/></CohortNumber>
					<population><xsl:value-of select="@population"/></population>
					<dry_weight><xsl:value-of select="@dry_weight"/></dry_weight>
				</Time>
			</xsl:for-each>
			<xsl:for-each select="record/body">
				<ChemTime>
					<Time><xsl:value-of select="../@day"/></Time>
					<SPID><xsl:value-of select="../@species"/></SPID>
					<ChemID><xsl:value-of select="@chemical"/></ChemID>
					<CohortNumber><xsl:value-of select="../@cohort"/></CohortNumber>
					<concentration><xsl:value-of select="@concentration"/></concentration>
				</ChemTime>
			</xsl:for-each>
		</PlotData>
	</xsl:template>
</xsl:stylesheet>
