using System;

namespace BASS_Interfaces
{
	/// <summary>
	/// Always starts as an errorReport with an empty source path, so filters on errorReport and
	/// callers of getSourceDataPath need no null check.
	/// </summary>
	public class bassErrorMessage : bassMessage
	{
		private Exception exception;
		private bool dataSafe;
		private string stackTrace;
		public bassErrorMessage()
		{
			setProcedure(bassMessage.procedure.errorReport);
			setSourceDataPath(new dataPath());
		}
		public bassErrorMessage(bassMessage original) : this()
		{
			if(original != null)
			{
				// Takes the paths by reference, not as clones, so later changes to the original's
				// paths show in this error message too. A missing source path keeps the empty one.
				setSourceDataPath(original.getSourceDataPath() ?? getSourceDataPath());
				setDestinationDataPath(original.getDestinationDataPath());
			}

		}
		public bassErrorMessage(bassMessage original, Exception exception):this(original)
		{
			if(exception != null)
			{
				this.exception = exception;
				stackTrace = exception.StackTrace;
				// The exception text travels as the procedure parameter, so receivers that read
				// only that string still get the reason.
				setProcedureParameter(exception.Message);
			}
		}
		/// <summary>
		/// A null original leaves the empty source path from the default constructor in place.
		/// </summary>
		public bassErrorMessage(Exception exception) : this(null, exception){}

		public string getStackTrace()
		{
			return stackTrace;
		}
		public void setStackTrace(string trace)
		{
			stackTrace = trace;
		}
		public bool isDataSafe()
		{
			return dataSafe;
		}
		public void setDataSafe(bool dataIsSafe)
		{
			dataSafe = dataIsSafe;
		}
		public Exception getException()
		{
			return exception;
		}
	}
}
