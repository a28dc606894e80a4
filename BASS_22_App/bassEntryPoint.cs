using System;
using System.Windows.Forms;
using BASS_Interfaces;
using BASS_Controller;
using BASS_22_GUI_code;

namespace BASS_22_App
{
    public class bassEntryPoint
    {
        /// <summary>
        /// The controller that every part sends its messages through; start makes it.
        /// </summary>
        static public IControllerObservable controller;

        [STAThread]
        public static void Main()
        {
            start();
            Application.Run(controller.getMDI());
        }

        /// <summary>
        /// Creates the parts and joins them in the order their constructors need: the config,
        /// the splash screen while the model folder loads, the controller (which makes the DOM
        /// manager), the runner and the window opener, then the main window with the directory
        /// view.
        /// </summary>
        public static void start()
        {
            bassMessage.BASSConfigPath = bassStaticCommon.getBASSConfigDocPath();
            bassStaticCommon.bassRoot = bassStaticCommon.getBASSConfigDoc().SelectSingleNode("/bassconfig/bassRoot").InnerText;
            SplashScreen splash = new SplashScreen();
            splash.Show();
            Application.DoEvents();
            controller = new bassController();
            controller.addObserver(new projectValidatorRunner(controller));
            new bassWindowOpener(controller).setController(controller);
            send(bassMessage.procedure.setBASSRoot, bassStaticCommon.bassRoot);
            send(bassMessage.procedure.openMDI, null);
            send(bassMessage.procedure.openDirView, null);
            splash.Close();
        }

        private static void send(bassMessage.procedure procedure, string parameter)
        {
            bassMessage msg = new bassMessage();
            msg.setProcedure(procedure);
            msg.setProcedureParameter(parameter);
            msg.setSourceDataPath(new dataPath());
            controller.accept(msg);
        }
    }
}
