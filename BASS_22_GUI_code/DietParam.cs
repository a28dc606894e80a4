using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Data;
using System.Xml.Schema;
using BASS_Interfaces;
using BASS_FORM_LIBRARY;

namespace BASS_22_GUI_code
{
    /// <summary>
    /// Summary description for DietParam.
    /// </summary>
    public class DietParam : StaticGrid
    {
        public DietParam() { }

        protected virtual _SuperEditorForm makeForm() { return null; }
    }
}
