/*
 * Wraps XNA's Guide.IsTrialMode in a static call that returns true when the game runs as a trial,
 * including when Guide.SimulateTrialMode is set.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace VELRALIX.DerpOfDuty.Services
{
	public static class CGuideService
	{
		#region Methods
		/*==========================================================
		* IsTrialMode
		* 
		* @comment Is game in trial mode?
		*==========================================================*/
		public static Boolean IsTrialMode()
		{
			return Guide.IsTrialMode;
		}
		#endregion
	}
}
