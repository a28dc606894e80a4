namespace BASS_Interfaces
{
	/// <summary>
	/// File codes that observers return from getFileCode when they hold no file: the controller
	/// counts every other code as an open editor of that file.
	/// </summary>
	public enum fileCodes
	{
		invalidCode = 0,
		projectCode = 1
	}
}
