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
