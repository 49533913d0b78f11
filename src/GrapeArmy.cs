using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace BobbinsQuest
{
	public class GrapeArmy
	{

		public bool PlayerInLoS;					// true if player in line of sight
		public bool PlayerSpotted;					// true if player in loS for over 50 frames
													//		either true will alert other armies!

		public Point grapePos;						// location of this enemy
		public Point grapeFeeler;					// the end of the feeler of armies line of sifht
		public float grapeHeading;					// direction of travel 
		public float grapeViewDelta;				// the radian difference between the feeler and the heading
		public float grapeSpeed;					// how fast this army is moving in pixels/frame
		public float grapeRot;                      // angle of rotation for sprite


		public GrapeArmy(int x, int y)
		{
			grapePos.X = x;
			grapePos.Y = y;
			grapeHeading = 0;
			// Headings follow the Cos(-h), Sin(-h) movement in MazeMiniGame with screen y pointing
			// down, so PiOver2 starts the army facing up the screen; its view cone reaches Pi/8
			// either side.
			grapeHeading = MathHelper.PiOver2;
			grapeFeeler = new Point(0, 0);
			grapeSpeed = 3;
			grapeViewDelta = MathHelper.Pi / 8;
			PlayerInLoS = false;
			PlayerSpotted = false;
			grapeRot = 0.0f;

		}
	}

}
