/*
 * Base for objects that listen to the controller. Messages reach accept and pass through a
 * bassMessageFilter built over this observer, which hands those whose procedures were added to it
 * to handleMessage, overridden by subclasses. setController must run before sendMessage,
 * removeObserver, getDOMExtension or dataPathAlreadyExists, since each of them uses the stored
 * controller.
 */
using System.Xml;
using BASS_Interfaces;

namespace BASS_22_GUI_code
{
	/// <summary>
	/// Summary description for ControllerObserver.
	/// </summary>
	public abstract class ControllerObserver : IbassMessageReceiver
	{
		private bassMessageFilter filter;
		private IControllerObservable controller;
		private XmlDocument configData;

		public ControllerObserver()
		{
			this.filter = new bassMessageFilter(this);
		}
		public void accept(bassMessage msg)
		{
			this.filter.accept(msg);
		}
		public bool isMDI()
		{
			return false;
		}
		public virtual int getFileCode()
		{
			return (int)fileCodes.invalidCode;
		}
		public virtual void handleMessage(bassMessage msg)
		{
		}
		public void setConfigData(XmlDocument configXML)
		{
			this.configData = configXML;
		}
		public XmlDocument getConfigData()
		{
			return this.configData;
		}
		public void setController(IControllerObservable controllerObservable)
		{
			this.controller = controllerObservable;
			// One call both stores the controller and subscribes this observer to it, so messages
			// can start arriving from here on.
			this.controller.addObserver(this);
		}
		public IControllerObservable getController()
		{
			return this.controller;
		}
		public iDOMExtension getDOMExtension()
		{
			// The cast requires the controller to also implement iDOMExtension.
			return (iDOMExtension)this.controller;
		}
		protected void removeObserver()
		{
			this.controller.removeObserver(this);
		}
		protected void sendMessage(bassMessage msg)
		{
			this.controller.accept (msg);
		}
		protected bassMessageFilter getFilter()
		{
			return this.filter;
		}
		public virtual void CancelClicked()
		{}
		public bool dataPathAlreadyExists(dataPath dp)
		{
			return this.controller.dataPathAlreadyExists(dp);
		}
		public virtual dataPath getObserverDataPath()
		{
			return null;
		}
	}
}
