using BASS_Interfaces;
using BASS_Controller_Object;

namespace BASS_22_App
{
    public class bassEntryPoint
    {
        /// <summary>
        /// Null until assigned; all callers share this single static reference.
        /// </summary>
        static public IControllerObservable controller;
    }
}
