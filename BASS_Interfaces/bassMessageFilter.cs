using System;
using System.Collections;

namespace BASS_Interfaces
{
	/// <summary>
	/// a message filter.
	/// </summary>
	/// <remarks>bassMessageFilter is the essential filter for message handling in the mdiController.
	/// it is what is dropped in front of an observer to act as a first-level accept() function.</remarks>
	public class bassMessageFilter : IbassMessageReceiver
	{
		/// <summary>
		/// Left null until the first addProcedure, and then filterProcedure passes nothing.
		/// </summary>
		private ArrayList procedures;
		private string xpathSearch;
		private IbassMessageReceiver theObserver;
		
		public bassMessageFilter(IbassMessageReceiver observer)
		{
			theObserver = observer;	
		}

		public void setXpathSearch(string searchString)
		{
			xpathSearch = searchString;
		}
		
		public void addProcedure(bassMessage.procedure proc)
		{
			if(procedures == null)
				procedures = new ArrayList();
			// _all is expanded to every enum value, so a later removeProcedure can take out single
			// procedures.
			if(proc == bassMessage.procedure._all)
			{			
				foreach (bassMessage.procedure val in System.Enum.GetValues(typeof(bassMessage.procedure)))
				{
					// A procedure already added is not stored again, so one removeProcedure takes
					// it out.
					if(!procedures.Contains(val))
						procedures.Add(val);
				}
			}
			else
				procedures.Add(proc);
		}

		public void removeProcedure(bassMessage.procedure proc)
		{
			if(procedures != null && procedures.Contains(proc))
				procedures.Remove(proc);
		}

		//Method checks if message contains a valid procedure
		protected bool filterProcedure(bassMessage msg)
		{
			if(procedures != null && procedures.Contains(msg.getProcedure()))
				return true;
			else
				return false;
		}

		protected bool filterXPath(bassMessage msg)
		{
			// Throws if the message has no source path; messages built by bassErrorMessage always
			// have one.
			string x = msg.getSourceDataPath().getXPath();
			// Substring match: a search of "fish" also passes a path that holds "fishes". A null
			// or empty search never passes.
			if(xpathSearch != null && xpathSearch != System.String.Empty && x.IndexOf(xpathSearch) != -1)
				return true;
			else
				return false;
		}
		
		protected bool filter(bassMessage msg)
		{
			// Either test is enough; a message whose procedure passes never reaches the XPath
			// test.
			return (filterProcedure(msg) || filterXPath(msg));
		}

		public void accept(bassMessage msg)
		{
			if(filter(msg))
				theObserver.handleMessage(msg);
		}
		/// <summary>
		/// Lets a filter stand wherever an observer is expected, so filters can be chained.
		/// </summary>
		public void handleMessage(bassMessage msg)
		{
			accept(msg);
		}

		public bool isMDI()
		{
			return false;
		}
		public int getFileCode()
		{
			return (int)fileCodes.invalidCode;
		}
		public void CancelClicked()
		{
		}
		public dataPath getObserverDataPath()
		{
			return null;
		}
	}
}
