namespace BASS_Interfaces
{
	using System;
	using System.Collections;

	/// <summary>
	/// Allows us to decouple fish selection from fish morphometric parameter definition
	/// </summary>
	public interface iEcoParamHelper
	{
		ArrayList getPreyFishes();
		/// <summary>
		/// classOnly limits the change to the fish class, not single fish.
		/// </summary>
		void addNewPreyFish(string[] fishname, bool classOnly);
		void removePreyFish(string[] fishname, bool classOnly);
		void popAddPreyFishDialog(object sender, EventArgs e);
		void popRemovePreyFishDialog(object sender, EventArgs e);
	}
}
