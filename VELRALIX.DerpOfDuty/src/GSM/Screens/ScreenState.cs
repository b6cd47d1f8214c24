/*
 * Names four screen states: transitioning on, active, transitioning off and hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Input;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	public enum ScreenState
	{
		TransitionOn,
		Active,
		TransitionOff,
		Hidden,
	}
}
