/*
 * Loads simulation output from an XML file, turns it into tables, and serves per-day series for
 * plotting. ReadFile runs the whole load: it parses the file, applies the bassOut2DS.xslt
 * stylesheet to write a sibling "_transformed.xml" file, and ReadTransformedFile loads that file
 * into allData against plots.xsd. ReadTransformedFile then fills the shared state that every
 * extract method needs: species and chemical names, the cohort count per species, and the day
 * count. Callers then ask getPlotData for a days-by-series matrix, which also sets plotLabels for
 * the columns of that matrix.
 */
namespace BASSPlotFish
{
    using BASS_Interfaces;
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Security;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.XPath;
    using System.Xml.Xsl;

    public class ReadBASSXML
    {
        private Hashtable arrayHash = new Hashtable();
        private string[] fishnames;
        private string[] chemnames;
        public string TLunits;
        public string WWunits;
        public string simheader;
        /// <summary>
        /// Highest CohortNumber per species, indexed by SPID minus one; it sets the column count of
        /// cohort matrices.
        /// </summary>
        private int[] maxNumCohorts;
        private DataSet allData;
        /// <summary>
        /// Highest Time value in the Time table; every result matrix has this many rows, and day d
        /// is stored in row d-1.
        /// </summary>
        private int totalNumDays;
        private int totalNumSpecies;
        /// <summary>
        /// Set only at the end of ReadTransformedFile; getPlotData returns an empty matrix until
        /// then.
        /// </summary>
        private bool dataLoaded;
        /// <summary>
        /// Column labels for the matrix most recently returned by getPlotData.
        /// </summary>
        private string[] plotLabels;

        public ReadBASSXML()
        {
            this.allData = new DataSet();
            this.dataLoaded = false;
        }

        /// <summary>
        /// Nothing is written before a load, since allData then holds no tables.
        /// </summary>
        public void WriteBASSXML(string path)
        {
            if (this.allData != null)
            {
                this.allData.WriteXml(path);
            }
        }

        /// <summary>
        /// Reads a new DataSet from the xml folder under the start-up path on each call,
        /// independent of allData.
        /// </summary>
        public DataSet getGraphingOptionsDataSet()
        {
            string filename = Application.StartupPath + @"\xml\graphingOptions.xml";
            DataSet set = new DataSet();
            set.ReadXml(filename);
            return set;
        }

        public string[] getFishnames()
        {
            return this.fishnames;
        }

        public string[] getChemnames()
        {
            return this.chemnames;
        }

        /// <summary>
        /// Example: if maxNumCohorts[1] is 3, species 2 gives "Cohort 1", "Cohort 2", "Cohort 3".
        /// </summary>
        public string[] getCohortsList(int species)
        {
            // Labels are numbered from 1, as CohortNumber in the data is; species is 1-based.
            string[] labels = new string[this.maxNumCohorts[species - 1]];
            for (int i = 0; i < this.maxNumCohorts[species - 1]; i++)
            {
                labels[i] = "Cohort " + (i + 1);
            }
            return labels;
        }

        public string[] getPlotDataLabels()
        {
            return this.plotLabels;
        }

        /// <summary>
        /// The % on both sides makes this a substring match, and only the UnitValue of the first
        /// matching Units row is returned.
        /// </summary>
        public string getYUnits(string v)
        {
            DataRow[] unitRows = this.allData.Tables["Units"].Select("UnitName like '%" + escapeLikeValue(v) + "%'");
            if (unitRows.Length > 0)
            {
                return unitRows[0]["UnitValue"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted equality filter, e.g. a'b
        /// becomes a''b.
        /// </summary>
        private static string escapeFilterValue(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// LIKE wildcards and brackets are wrapped in brackets so they match literally, and quotes
        /// are doubled, e.g. a%b' becomes a[%]b''.
        /// </summary>
        private static string escapeLikeValue(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '[':
                    case ']':
                    case '*':
                    case '%':
                        sb.Append('[').Append(ch).Append(']');
                        break;
                    case '\'':
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(ch);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Places each row's value by its 1-based Time and CohortNumber, e.g. Time 5 and cohort 2
        /// land in retval[4,1]; rows that do not fit the matrix or fail a cast are skipped, so
        /// their cells keep their earlier value.
        /// </summary>
        protected void extractColumn(DataRow[] rows, string column, ref double[,] retval)
        {
            foreach (DataRow row in rows)
            {
                
                try
                {
                    int day = (int)row["Time"];
                    int cohort = (int)row["CohortNumber"];
                    try
                    {
                        retval[day - 1, cohort - 1] = (double)row[column];
                    }
                    catch (IndexOutOfRangeException)
                    {
                    }
                }
                catch (InvalidCastException)
                {
                }
            }
        }

        /// <summary>
        /// speciesID 0 means all species and chemID 0 means no chemical; averageCohorts picks one
        /// column per species instead of one per cohort.
        /// </summary>
        public double[,] getPlotData(string colExpression, int speciesID, int chemID, bool averageCohorts)
        {
            if (!this.dataLoaded)
            {
                return new double[0, 0];
            }
            if (averageCohorts)
            {
                // One column per species, labelled in fishnames order, which is SPID order.
                if (speciesID == 0)
                {
                    this.plotLabels = new string[this.fishnames.Length];
                    Array.Copy(this.fishnames, this.plotLabels, this.fishnames.Length);
                    if (chemID != 0)
                    {
                        return this.extractWAveragedChemData(colExpression, chemID);
                    }
                    return this.extractCommunityData(colExpression);
                }
                // A single column labelled with the species whose SPID is speciesID.
                this.plotLabels = new string[1];
                this.plotLabels[0] = this.fishnames[speciesID - 1];
                if (chemID != 0)
                {
                    return this.extractWAveragedChemData(colExpression, chemID, speciesID);
                }
                return this.extractAveragedData(colExpression, speciesID);
            }
            // One column per cohort of this species.
            this.plotLabels = this.getCohortsList(speciesID);
            if (chemID != 0)
            {
                return this.extractChemData(colExpression, chemID, speciesID);
            }
            return this.extractCohortData(colExpression, speciesID);
        }

        /// <summary>
        /// Reads one column from the Time table for every cohort of a species, with rows sorted by
        /// day.
        /// </summary>
        protected double[,] extractCohortData(string column, int spid)
        {
            int cohorts = this.maxNumCohorts[spid - 1];
            if (cohorts == 0)
            {
                // A species with no cohorts still gets one zero column, so the caller receives a
                // matrix with the usual number of days.
                return nodata();
            }
            double[,] retval = new double[this.totalNumDays, cohorts];
            DataRow[] rows = this.allData.Tables["Time"].Select("SPID=" + spid, "Time");
            if (rows.Length < retval.Length)
            {
                for (int i = 0; i < this.totalNumDays; i++)
                {
                    for (int j = 0; j < cohorts; j++)
                    {
                        retval[i, j] = 0.0;
                    }
                }
            }
            this.extractColumn(rows, column, ref retval);
            return retval;
        }

        /// <summary>
        /// Returns totalNumDays rows and a single column of zeros.
        /// </summary>
        protected double[,] nodata()
        {
            double[,] retval = new double[this.totalNumDays, 1];
            for (int i = 0; i < retval.Length; i++)
            {
                retval[i, 0] = 0.0;
            }
            return retval;
        }

        /// <summary>
        /// Same layout as extractCohortData, but reads the ChemTime rows for this species and
        /// chemical; unlike that method it has no guard for zero cohorts.
        /// </summary>
        protected double[,] extractChemData(string column, int chem, int spid)
        {
            int cohorts = this.maxNumCohorts[spid - 1];
            double[,] retval = new double[this.totalNumDays, cohorts];
            DataRow[] rows = this.allData.Tables["ChemTime"].Select("SPID=" + spid + " AND ChemID=" + chem, "Time");
            if (rows.Length < retval.Length)
            {
                for (int i = 0; i < this.totalNumDays; i++)
                {
                    for (int j = 0; j < cohorts; j++)
                    {
                        retval[i, j] = 0.0;
                    }
                }
            }
            this.extractColumn(rows, column, ref retval);
            return retval;
        }

        /// <summary>
        /// Evaluates an aggregate expression, such as SUM(population), for each day and species;
        /// for every value of i and j this runs a Compute over the whole Time table.
        /// </summary>
        protected double[,] extractCommunityData(string expression)
        {
            int length = this.fishnames.Length;
            double[,] retval = new double[this.totalNumDays, length];
            for (int i = 1; i <= this.totalNumDays; i++)
            {
                for (int j = 1; j <= length; j++)
                {
                    object value = this.allData.Tables["Time"].Compute(expression, "Time = " + i + " AND SPID = " + j);
                    try
                    {
                        // Days with no rows give DBNull, and an average over no values can give
                        // NaN; both are stored as 0.
                        if (value != DBNull.Value && !object.Equals(value, double.NaN))
                        {
                            retval[i - 1, j - 1] = (double)value;
                        }
                        else
                        {
                            retval[i - 1, j - 1] = 0.0;
                        }
                    }
                    catch (InvalidCastException)
                    {
                        retval[i - 1, j - 1] = 0.0;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Builds one column per species by copying the single column from the per-species
        /// overload, with SPID 1 in column 0.
        /// </summary>
        protected double[,] extractWAveragedChemData(string column, int chem)
        {
            double[,] retval = new double[this.totalNumDays, this.totalNumSpecies];
            for (int i = 1; i <= this.totalNumSpecies; i++)
            {
                double[,] speciesData = this.extractWAveragedChemData(column, chem, i);
                for (int j = 0; j < this.totalNumDays; j++)
                {
                    retval[j, i - 1] = speciesData[j, 0];
                }
            }
            return retval;
        }

        /// <summary>
        /// Population-weighted mean of a chemical column over cohorts: the sum of concentration
        /// times population, divided by the species' total population that day.
        /// </summary>
        protected double[,] extractWAveragedChemData(string column, int chem, int spid)
        {
            int day;
            double[,] retval = new double[this.totalNumDays, 1];
            int cohorts = this.maxNumCohorts[spid - 1];
            double[,] concentrations = this.extractChemData(column, chem, spid);
            double[,] populations = this.extractCohortData("population", spid);
            // The denominator sums population over every Time row of that species and day, not
            // only over the cohorts counted in the loop.
            double[,] totalPopulation = this.extractAveragedData("SUM(population)", spid);
            for (day = 0; day < this.totalNumDays; day++)
            {
                retval[day, 0] = 0.0;
            }
            try
            {
                for (day = 0; day < this.totalNumDays; day++)
                {
                    double weightedSum = 0.0;
                    for (int i = 0; i < cohorts; i++)
                    {
                        weightedSum += concentrations[day, i] * populations[day, i];
                    }
                    // Days whose total population is zero or negative keep the 0 set above.
                    if (totalPopulation[day, 0] > 0.0)
                    {
                        // Example: concentrations 2 and 4 with populations 10 and 30 give (20 +
                        // 120) / 40 = 3.5.
                        retval[day, 0] = weightedSum / totalPopulation[day, 0];
                    }
                }
            }
            catch (DivideByZeroException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (IndexOutOfRangeException)
            {
            }
            return retval;
        }

        protected double[,] extractAveragedData(string expression, int spid)
        {
            double[,] retval = new double[this.totalNumDays, 1];
            for (int i = 1; i <= this.totalNumDays; i++)
            {
                object value = this.allData.Tables["Time"].Compute(expression, "Time = " + i + " AND SPID = " + spid);
                try
                {
                    if (value != DBNull.Value && !object.Equals(value, double.NaN))
                    {
                        retval[i - 1, 0] = (double)value;
                    }
                    else
                    {
                        retval[i - 1, 0] = 0.0;
                    }
                }
                catch (InvalidCastException)
                {
                    retval[i - 1, 0] = 0.0;
                }
            }
            return retval;
        }

        public void ReadFile(string docFile)
        {
            this.Run(docFile);
        }

        /// <summary>
        /// Can also be called directly on a file that was transformed earlier; ReadFile ends up
        /// here after its own transform.
        /// </summary>
        public void ReadTransformedFile(string tformed_filename)
        {
            try
            {
                // The schema must be loaded first: with IgnoreSchema, ReadXml only fills tables
                // and columns that already exist and drops other data. The int and double casts in
                // this class depend on the column types this schema defines.
                this.allData.ReadXmlSchema(Application.StartupPath + @"\xml\plots.xsd");
                bassStaticCommon.commonfeedBack.sendParsingFeedback("Now loading the transformed data into tables...");
                this.allData.ReadXml(tformed_filename, XmlReadMode.IgnoreSchema);
            }
            catch (XmlException exception)
            {
                MessageBox.Show("Problem with transformed data. Error: " + exception.Message);
                return;
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show(Application.StartupPath + @"\xml\plots.xsd could not be read. File not found.");
                return;
            }
            catch (SecurityException)
            {
                MessageBox.Show(Application.StartupPath + @"\xml\plots.xsd could not be read.  Check file permissions.");
                return;
            }
            // Names are stored by their position in ID order, and later code reads fishnames[SPID
            // - 1], so positions match SPIDs only when IDs run 1, 2, 3 and so on.
            DataRow[] speciesRows = this.allData.Tables["Species"].Select("ID>0", "ID");
            this.totalNumSpecies = speciesRows.Length;
            this.fishnames = new string[this.totalNumSpecies];
            this.maxNumCohorts = new int[this.totalNumSpecies];
            int index = 0;
            foreach (DataRow row in speciesRows)
            {
                this.fishnames[index++] = row["Name"] as string;
            }
            DataRow[] chemicalRows = this.allData.Tables["Chemical"].Select("ID>0", "ID");
            this.chemnames = new string[chemicalRows.Length];
            index = 0;
            foreach (DataRow row in chemicalRows)
            {
                this.chemnames[index++] = row["Name"] as string;
            }
            // A species with no Time rows gets 0 cohorts, which extractCohortData turns into a
            // zero column.
            for (int i = 1; i <= this.fishnames.Length; i++)
            {
                object maxCohort = this.allData.Tables["Time"].Compute("Max(CohortNumber)", "SPID = " + i);
                if (maxCohort != DBNull.Value)
                {
                    this.maxNumCohorts[i - 1] = (int)maxCohort;
                }
                else
                {
                    this.maxNumCohorts[i - 1] = 0;
                }
            }
            object lastDay = this.allData.Tables["Time"].Compute("Max(Time)", "");
            // If the Time table is empty, totalNumDays keeps its previous value, which is 0 on a
            // new instance.
            if (lastDay != DBNull.Value)
            {
                this.totalNumDays = (int)lastDay;
            }
            this.dataLoaded = true;
        }

        private void Run(string args)
        {
            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(args);
                // With no resolver, the parse does not fetch external resources that the file
                // refers to.
                reader.XmlResolver = null;
                this.processXML(reader, args);
            }
            catch (XmlException exception)
            {
                Console.WriteLine(exception.Message);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // dataLoaded stays as the reading left it: set only when the whole file was read.
        }

        private void processXML(XmlReader reader, string filename)
        {
            bassStaticCommon.commonfeedBack.sendParsingFeedback("Reading in BASS output. Please wait...");
            XmlDocument xpathDoc = new XmlDocument();
            try
            {
                xpathDoc.Load(reader);
            }
            catch (XmlException exception)
            {
                MessageBox.Show("Problem with BASS output. Model interrupted? Error: " + exception.Message);
                return;
            }
            // Replaces the last extension, e.g. run1.xml becomes run1_transformed.xml; a name with
            // no dot makes Substring throw.
            string tformed_filename = filename.Substring(0, filename.LastIndexOf(".")) + "_transformed.xml";
            // The whole parsed document is held in memory before it is transformed.
            XslTransform transform = new XslTransform();
            bassStaticCommon.commonfeedBack.sendParsingFeedback("Loading transformation instructions...");
            try
            {
                transform.Load(Application.StartupPath + @"\xml\bassOut2DS.xslt");
                bassStaticCommon.commonfeedBack.sendParsingFeedback("Transforming. This can take a minute or two...");
                // The using block closes the output file before ReadTransformedFile opens it
                // again.
                using (FileStream stream = new FileStream(tformed_filename, FileMode.Create))
                {
                    transform.Transform(xpathDoc, null, stream, new XmlUrlResolver());
                }
            }
            catch (XmlException exception)
            {
                MessageBox.Show("Problem with transformation logic. Error: " + exception.Message);
                return;
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show(Application.StartupPath + @"\xml\bassOut2DS.xslt could not be read. File not found.");
                return;
            }
            catch (SecurityException)
            {
                MessageBox.Show(Application.StartupPath + @"\xml\bassOut2DS.xslt could not be read.  Check file permissions.");
                return;
            }
            // Reached only when parsing and transforming both succeeded, because every handled
            // error above returns first.
            this.ReadTransformedFile(tformed_filename);
        }

        private int getSPID(string fishname)
        {
            try
            {
                // Takes the first species row with this exact name; a missing name makes the
                // indexer throw, and the catch turns that into 0.
                object o = this.allData.Tables["Species"].Select("Name = '" + escapeFilterValue(fishname) + "'")[0]["ID"];
                if (o != DBNull.Value)
                {
                    return (int)o;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Writes one tab per depth level of the current node, then its attribute values by index,
        /// on one console line.
        /// </summary>
        private static void Format(XmlReader reader, string nodeType)
        {
            for (int i = 0; i < reader.Depth; i++)
            {
                Console.Write('\t');
            }
            if (reader.HasAttributes)
            {
                Console.Write(" Attributes:");
                for (int j = 0; j < reader.AttributeCount; j++)
                {
                    Console.Write(" [{0}] " + reader[j], j);
                }
            }
            Console.WriteLine();
        }
    }
}
