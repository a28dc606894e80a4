using System.Windows.Forms;
using System.Xml;

namespace BASS_Interfaces
{

	/// <summary>
	/// This interface will be implemented by the BASS_Controller which is the "glue" between the Model and the View
	/// It is implemented to limit the overkill when a View must return information to the Model
	/// </summary>
	public interface IControllerObservable : IbassMessageReceiver
	{
		/// <summary>
		/// Observers added here get the messages the controller sends on.
		/// </summary>
		void addObserver(IbassMessageReceiver observer);
		void removeObserver(IbassMessageReceiver observer);
		Form getMDI();
		//Determine if a message's datapath (sourceXpath) already exists in the message
		bool dataPathAlreadyExists(dataPath dp);
		bool xmlValidate(System.Xml.XmlDocument doc);
	}
}
