/*
 * Subclasses DataTable without adding members; its constructor only runs the base constructor.
 */
namespace BASS_Interfaces
{
	using System.Data;
	using System.Xml.XPath;

	public class bassDataTable : DataTable
	{
		public bassDataTable()
		{
			
		}


	}
}
