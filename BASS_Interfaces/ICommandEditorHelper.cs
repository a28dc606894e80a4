namespace BASS_Interfaces
{
	public interface ICommandEditorHelper
	{
		void OKClicked();
		void CancelClicked();
		// CloseForm Does not call OKClicked or CancelClicked
		void CloseForm();
		void ButtonClick(int which);
	}
}
