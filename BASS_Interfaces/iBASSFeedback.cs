/*
 * Declares three feedback callbacks: one takes a file name, one signals finishing, one sets the
 * status bar.
 */
namespace BASS_Interfaces
{
	public interface iBASSFeedback
	{
		void sendParsingFeedback(string filename);
		void feedbackFinished();
		void setStatusBar();

	}
}
