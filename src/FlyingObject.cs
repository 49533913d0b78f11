using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace BobbinsQuest
{
	class FlyingObject
	{
		public int type;                            // type of enemy - there are three types
        public Point pos;                           // position of enemy
        public float rot;                           // sprite rotation
        public bool isDying;                        // sprite movie
        public bool isDead;                         // enemy is dead

        public int deathTime;                       // when sprite movie started
        public int initialYspeed;					// used for ballistics - reduce every frame
													//							ensures flight even with detonation
		public FlyingObject(int x, int y, int objType)
		{
			pos.X = x;
			pos.Y = y;
			type = objType;
			isDying = false;
			isDead = false;
			rot = 0.0f;
			initialYspeed = 30;
		}

		// used to set initial data for different sprites - cannon being leading type
		public void Initialize(int xSeed, int ySeed)
		{
			// A type outside 0 to 2 keeps the position given to the constructor and plays no
			// sound.
			if (type == 1)
			{
				Sound.Play(Sounds.Boom);			// cannon.

				pos.X  = Level.SegmentWidth + xSeed;
				pos.Y  = Level.SegmentHeight + ySeed;
			}
			if (type == 2)
			{
				Sound.Play(Sounds.Boom);			// canon

				// Seeds are scaled by 10, so xSeed 3 places X at SegmentWidth + 30.
				pos.X  = Level.SegmentWidth + xSeed * 10;
				pos.Y  = Level.SegmentHeight + ySeed * 10;
			}
			if (type == 0)
			{
				// no sound for fruit
				pos.X = Level.SegmentWidth + 10;
				// Y comes from xSeed scaled by 10; ySeed is not read for this type.
				pos.Y = xSeed * 10;
			}

		}

	}
}
