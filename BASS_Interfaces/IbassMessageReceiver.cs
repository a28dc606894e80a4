namespace BASS_Interfaces
{
	public interface IbassMessageReceiver
	{
		void accept(bassMessage msg);
		/// <summary>
		/// bassMessageFilter's accept and handleMessage do the same thing.
		/// </summary>
		void handleMessage(BASS_Interfaces.bassMessage msg);
		bool isMDI();
		int getFileCode();

		/// <summary>
		/// These methods are used by the iChildFormButton interface (for view objects only); however
		/// all classes of IbassMessageReceivers must implement this method
		/// So, it is declared here.
		/// </summary>
		void CancelClicked();
		dataPath getObserverDataPath();
	}
}
