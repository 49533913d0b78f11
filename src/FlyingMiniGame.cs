using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace BobbinsQuest
{

	/// <summary>
	/// Mini game. While playing, Update moves everything. After a win or loss ShowScore is set, and
	/// pressing A then applies the score and sets gameOver.
	/// </summary>
	class FlyingMiniGame
	{

		//game elements to be drawn
		int CurrentTime;							// the current tick - not true time
		int LastTime;                               // last time player updated

		int AddEnemyTime;							// How many ticks since you added another enemy
		public bool gameOver;						// quit to roguelike map

		//different textures for game
		Texture2D AppleCopterTex;                   // player
		Texture2D BananaCannonTex;					// foe 
		Texture2D PineappleCannonTex;				// foe
		Texture2D OrangeCopterTex;					// foe

		Texture2D ScrollCloudsTex;					// background
		Texture2D EnergyBarTex;                     // fuel gage
		Texture2D EBarBGTex;						// background of fuel gage, to reduce the amount to drawn as gage empties
													// lets thing appear to drain
		Texture2D SeedShotTex;						// attack
		Texture2D WindTex;							// wind animation


		// input variables
		KeyboardState CurrentState;                 // keyboard
		KeyboardState LastState;
		GamePadState curGPstate;					// gamepad player 1
		GamePadState lastGPstate;

		// KB/gamepad functions said to be ineffecient, so everyone stores the information

		//
		// Player info
		//

		Point pos;                                  // Player's position on map
		float rot;                                  // angle apple is flying
		bool isHit;                                 // player got hit by an enemy missile
		bool isDead;						        // player lost all fuel, crashed
		Vector2 origin;						        // middle of player
		int size;								    // sprites always are rectangles, even if image isnt 
		int Altitude;							    // how close to earth AC is
		int anim;								    // what animation frame AC is
		
		int Progress;								// distance traveled
		int TotalDistance;							// the goal distance, met on arrival at town

		int PlayerEnergy;							// Fuel you have
		int EBarSize;					  			// size of the fuel gage itself
		int HitTime;							    // when last hit occured

		// 
		// Enemy/Obstacle array and data
		//
		List<FlyingObject> enemyList;               // Enemies
		Random randomNumber;                        // 
		int scrollIndex;                            // scroll selector for background

		// Seeds are your primary weapon
		Point SeedPos;								// where seed projectile is
		bool SeedInFlight;                          // if not, you cannot shoot.
		Point SeedVel;								// velocity of the projectile
		int SeedSize;                               // size of Sprite to draw

		//
		// Stats and Things
		//
		bool ShowScore;                             // showing stats and end game?
		int NumEnemiesHit;                          // Show how many you got!
		bool  playerWins;                           // List score or -score

		//
		// Animation flags
		//
		int SpitAnim;								// which seed to show
		int SpitTime;								// when last seed was spit out
		bool Spitting;                              // animating firing process



		//
		// Constructor - set start positions
		//
		public FlyingMiniGame()
		{

			CurrentTime = 0;
			LastTime = 0;

			

			// pos.Y starts at 0, and every change below moves pos.Y and Altitude by the same
			// amount in opposite directions. So Altitude + pos.Y stays SegmentHeight - 64, and
			// Altitude <= 0 means pos.Y >= SegmentHeight - 64.
			Altitude = Level.SegmentHeight - 64;
			Progress = 0;
			// Progress gains 1 per tick of more than 47 ms, so 1000 takes at least 48 s.
			TotalDistance = 1000;					//set to 5 to quick quit - set to 1000 for normal game play

			enemyList = new List<FlyingObject>();

			AddEnemyTime = 0;
			isHit = false;
			isDead = false;
			size = 128;
			origin = new Vector2(size / 2, size / 2);

			HitTime = 0;
			randomNumber = new Random();
			gameOver = false;
			scrollIndex = 0;
			
			ShowScore = false;
			playerWins = false;

			PlayerEnergy = 100;
			EBarSize = 140;					    // fuel gage on the right of screen


            
            SeedPos = new Point(0, 0);              // 
			SeedInFlight = false;					// are you ready to fire?
			SeedVel = new Point(10, 0);				// if so set the velocity up - 10 px/frame
			SeedSize = 32;						    // size your sprite

			NumEnemiesHit = 0;

			SpitAnim = 0;                           // where to draw projectile in charging
			SpitTime = 0;                           // keeps track of seed throw
			Spitting = false;						// if currently charging

		}

		
		
		
		//
		// Neccessary Initializer so every time we select sprites before we start, 
		//		we don't do it repeatedly - it is an expensive process
		public void Initialize(Texture2D apple, Texture2D banana,
				Texture2D pineapple,Texture2D orange,
				Texture2D scrollClouds, Texture2D eBar,
				Texture2D barBG, Texture2D seed, Texture2D wind)
		{
			WindTex = wind;
			AppleCopterTex = apple;
			BananaCannonTex = banana;
			PineappleCannonTex = pineapple;
			OrangeCopterTex = orange;
			ScrollCloudsTex = scrollClouds;
			EnergyBarTex = eBar;
			EBarBGTex = barBG;
			SeedShotTex = seed;
			
		}

		
		
		
		public void Update(int time)
		{
			CurrentTime += time;					// current game thread time in milliseconds

			
			/////////////////////////////////////
			// Animation and Misc
			if ((CurrentTime - LastTime) > 47)		// add a bunch of stuff with 47 millisecond delay
			{
				if(ShowScore == false)
					Progress += 1;					// adding to distance one yard while playing

				anim ++;						    // move to next frame in animation
				if(Spitting)						// are we spitting out seeds?
				{
					SpitAnim ++;					// move to next animation
				}
				LastTime = CurrentTime;
			}
			
			
			
			/////////////////
			// Input intake
			//
			if((isDead == true) && (ShowScore == true))
			{
				HandleInput();
			}
			else if((isDead == false) && (ShowScore ==false))
			{
				HandleInput();
			}
			else if((isDead == false) && (ShowScore == true))
			{
				HandleInput();
			}

			

			////////////////////////////////////
			//
			// Not Playing a Victory or End Game Sequence, do everyting...
			//
			if(ShowScore == false)
			{
				scrollIndex += 2;                   // speed of background cloud scrolling
				
				// clear hit detection if tiem expired
				if ((isHit == true) && (CurrentTime - HitTime > 500))
					isHit = false;		// reset crash flag

				// Pull to ground all the time...
				pos.Y += 3;				// pull down, adjust total altitude
				Altitude -= 3;

				// Obstacle Collision Detection
				Vector2 O1 = new Vector2((float)pos.X, (float)pos.Y);
				for (int i = 0; i < enemyList.Count; i++)
				{
					//detect collisions between Player and Enemies or Vice Versa
					Vector2 O2 = new Vector2((float)enemyList[i].pos.X, (float)enemyList[i].pos.Y);
					float dist = Vector2.Distance(O1, O2);
                    

					if (dist < 64 && isHit == false && enemyList[i].isDying == false)
					{
						isHit = true;

					    // lose 5 more pixels - collision penalty
						pos.Y += 5;
						Altitude -= 5;

						HitTime = CurrentTime;				// store when we just hit something

						// Each hit costs 15 plus 5 per step of Game1.gameDifficulty, e.g. step 2
						// costs 25.
						PlayerEnergy -= 15 + 5 * (int)Game1.gameDifficulty;								// diffuclty setting also adjusts fuel requirements
					}

				}


				// Fuel Gage is scaled by percentage, so it looks like it empties
				float percent = (float)PlayerEnergy / 100.0f;				// a percentage of what's left
				// e.g. 40 energy gives a 56 px bar.
				EBarSize = (int)(140.0f * percent);							// reduces as percentage of fuel is reduced

				// WHat the animation loop does to get back to just flying...

				if ((Spitting == true) && (CurrentTime - SpitTime > 390))
				{
					Spitting = false;
					SpitAnim = 0;
				}

				// Game end detection
				if (PlayerEnergy <= 0)
				{
					// Death does not end play by itself. isHit blocks lift and shows the crash row
					// until the fall ends the game.
					isDead = true;
					isHit = true;					// want to show we are dead
				}


				// didn't crash, but too low is also bad
				if (Altitude <= 0)
				{
					ShowScore = true;
					playerWins = false;
				}


				// you got to the Distance mark
				if (Progress >= TotalDistance && isDead == false)
				{
					ShowScore = true;
					playerWins = true;
				}




				///////////////////////////////////////////////////////////////
				// Enemy Control
				//
				for (int i = 0; i < enemyList.Count; i++)
				{
					//move the obstacle
					if (enemyList[i].type == 0)
					{
						// orange copters
						enemyList[i].pos.Y += 1;
						enemyList[i].pos.X -= 3;

                        
						//check if the obstacle is off the screen. if it is, delete it.
						if (enemyList[i].pos.X <= 0 || enemyList[i].pos.Y >= Level.SegmentHeight)
						{
							enemyList.RemoveAt(i);
							i--;
						}
						else if (enemyList[i].isDying == true && (CurrentTime - enemyList[i].deathTime) > 390)
						{
							// remove the obstacle once its death animation has played
							enemyList.RemoveAt(i);
							i--;
						}

					}
					else if (enemyList[i].type == 1)
					{
						// the banana canon, different behavior, a little more complex
						enemyList[i].pos.X -= 10;
						// Y speed drops by 1 each update, so the banana rises while initialYspeed
						// is positive and then falls in an arc.
						enemyList[i].pos.Y -= enemyList[i].initialYspeed;
						enemyList[i].initialYspeed--;
						enemyList[i].rot += 0.3f;

						//check if the obstacle is off the screen. if it is, delete it.
						if (enemyList[i].pos.X <= 0)
						{
							enemyList.RemoveAt(i);
							i--;
						}
						else if (enemyList[i].isDying == true && (CurrentTime - enemyList[i].deathTime) > 390)
						{
							// remove the obstacle once its death animation has played
							enemyList.RemoveAt(i);
							i--;
						}
					}
					else if (enemyList[i].type == 2)
					{
						// the pineapple canon
						enemyList[i].pos.X -= 4;
						enemyList[i].pos.Y -= 3;

						//check if the obstacle is off the screen. if it is, delete it.
						if (enemyList[i].pos.X <= -300)
						{
							enemyList.RemoveAt(i);
							i--;
						}
						else if (enemyList[i].isDying == true && (CurrentTime - enemyList[i].deathTime) > 390)
						{
							// remove the obstacle once its death animation has played
							enemyList.RemoveAt(i);
							i--;
						}
					}

				}



				// Seed Movement Control
				if(SeedInFlight == true)
				{
					//   a simple missile in flight - no change in direction
					SeedPos.X += SeedVel.X;
					SeedPos.Y += SeedVel.Y;

					// seed falls to ground if it misses
					if((SeedPos.X > Level.SegmentWidth + 16) || (SeedPos.Y > (Level.SegmentHeight + 16)))
					{
						SeedInFlight = false;

						SeedVel.X = 10;
						SeedVel.Y = 0;
					}

					//
					// Check each enemy to see if you got them!!!
					//
					for (int i = 0; i < enemyList.Count; i++)
					{
						
						O1 = new Vector2((float)SeedPos.X, (float)SeedPos.Y);
						Vector2 O2 = new Vector2((float)enemyList[i].pos.X, (float)enemyList[i].pos.Y);
						float dist = Vector2.Distance(O1, O2);

						//      hit distance differs per enemy - due to sprite use in transparent images
						if (enemyList[i].type == 0)
						{

							if(dist < 55.0f && enemyList[i].isDying == false)							// change when using fancy sprites
							{
								SeedInFlight = false;
								enemyList[i].isDying = true;			// make the sprite movie store death time for sprite 
								enemyList[i].deathTime = CurrentTime;

								NumEnemiesHit ++;						// add to score

								Sound.Play(Sounds.Pop);

							}
							
						}
						else if (enemyList[i].type == 1)
						{
							if (dist < 60.0f && enemyList[i].isDying == false)
							{
								SeedInFlight = false;
								enemyList[i].isDying = true;
								enemyList[i].deathTime = CurrentTime;
								NumEnemiesHit ++;

								Sound.Play(Sounds.Pop);

							}

						}
						else if ((SeedPos.X > enemyList[i].pos.X - size/2) && (SeedPos.X < enemyList[i].pos.X + size/2)
								 && (SeedPos.Y > enemyList[i].pos.Y - size / 2) && (SeedPos.Y < enemyList[i].pos.Y + size / 2))
						{
							SeedVel.X = 0;
							SeedVel.Y = 10;							// change the velocity to not die

							Sound.Play(Sounds.Tink);

						}
					}


				}	// end if(SeedInFlight == true)





				//
				//  spawns the different types of enemies by randomly selecting a type
				//  AddEnemyTime just spaces it out a little - allows player a chance to react...
				if ((CurrentTime - AddEnemyTime) > 1000)
				{
					// One spawn per 1000 ms or more. Next's upper bound is exclusive, so the type
					// is 0 to 2 and both arguments are 0 to 30.
					enemyList.Add(new FlyingObject(Level.SegmentWidth, Level.SegmentHeight, randomNumber.Next(0, 3)));

					// initialize also assigns a random spawn point
					enemyList[enemyList.Count - 1].Initialize(randomNumber.Next(0, 31), randomNumber.Next(0, 31));
					AddEnemyTime = CurrentTime;
				}


			} // end if(ShowScore == false)




		}  // end Update




		public void Draw(SpriteBatch spriteBatch, SpriteFont font, SpriteFont bigFont)
		{
			//
			// draw the apple apple flying and visor position
			//
			if (isHit == false && Spitting == false)		
			{
                // row 11 is normal

				spriteBatch.Draw(AppleCopterTex, new Rectangle(pos.X, pos.Y, size, size), new Rectangle(((anim % 8) * 128), 1408, 128, 128),
								Color.White, rot, origin, 0, 0.30f);						
			}
			else if(isHit == false && Spitting == true)
			{
                // row 3 is spitting
				spriteBatch.Draw(AppleCopterTex, new Rectangle(pos.X, pos.Y, size, size), new Rectangle(((anim % 8) * 128), 384, 128, 128),
								Color.White, rot, origin, 0, 0.30f);						
			}
			else
			{
                // row 5 is when crashed
				spriteBatch.Draw(AppleCopterTex, new Rectangle(pos.X, pos.Y, size, size), new Rectangle(((anim % 8) * 128), 640, 128, 128),
								Color.White, rot, origin, 0, 0.30f);						
			}


			////////////////////////////////////
			//
			// Missle support
            if (SeedInFlight == true)
			{
                // X velocity is 0 only after a deflection, so a falling seed is drawn turned 90
                // degrees.
                if(SeedVel.X > 0.0f)
				{
					spriteBatch.Draw(SeedShotTex, new Rectangle(SeedPos.X, SeedPos.Y, SeedSize, SeedSize),
					new Rectangle(((anim % 8) * 16), 0, 16, 16), Color.White, 0.0f,new Vector2(16.0f, 16.0f),
					 0, 0.4f);
				}
				else
				{
					spriteBatch.Draw(SeedShotTex, new Rectangle(SeedPos.X, SeedPos.Y, SeedSize, SeedSize),
					 new Rectangle(((anim % 8) * 16), 0, 16, 16), Color.White, (float)(Math.PI/2.0f),new Vector2(16.0f, 16.0f),
					 0, 0.4f);
				}
			}


			// draw each player, based on type, dying or not
			for (int i = 0; i < enemyList.Count; i++)
			{
				if (enemyList[i].isDying == true)
				{
					if (enemyList[i].type == 0)
					{
                        // orange copter mating call (growls)
						spriteBatch.Draw(OrangeCopterTex, new Rectangle(enemyList[i].pos.X, enemyList[i].pos.Y, size, size),
						new Rectangle(((anim % 8) * size), size, size, size), Color.White, 0 , new Vector2(60, 90), 
						SpriteEffects.FlipHorizontally, 0.30f);
					}
					if (enemyList[i].type == 1)
					{
                        // banana canon second attack
						spriteBatch.Draw(BananaCannonTex, new Rectangle(enemyList[i].pos.X, enemyList[i].pos.Y, size, size),
						new Rectangle(((anim % 8) * size), size, size, size), Color.White, enemyList[i].rot, new Vector2(size / 2, size / 2), 
						SpriteEffects.FlipHorizontally, 0.3f);
					}
					if (enemyList[i].type == 2)
					{
                        // pineapple canon winding up
						spriteBatch.Draw(PineappleCannonTex, new Rectangle(enemyList[i].pos.X, enemyList[i].pos.Y, 350, 84),
							new Rectangle(0, ((anim % 8) * 84), 350, 84), Color.White, (float)(Math.PI + 0.7), new Vector2(308, size/2),
							SpriteEffects.FlipHorizontally, 0.3f);
					}
				}
				else
				{
					if (enemyList[i].type == 0)
					{
                        // orange copter going live...
						spriteBatch.Draw(OrangeCopterTex, new Rectangle(enemyList[i].pos.X, enemyList[i].pos.Y, size, size),
						new Rectangle(((anim % 8) * size), 0, size, size), Color.White, 0, new Vector2(64, 90), 
						SpriteEffects.FlipHorizontally, 0.3f);
					}
					if (enemyList[i].type == 1)
					{
                        // banana canon launching
						spriteBatch.Draw(BananaCannonTex, new Rectangle(enemyList[i].pos.X, enemyList[i].pos.Y, size, size),
						new Rectangle(0, 0, size, size), Color.White, enemyList[i].rot, new Vector2(size / 2, size / 2), 
						SpriteEffects.FlipHorizontally, 0.3f);
					}
					if (enemyList[i].type == 2)
					{
                        // pineapple canon live rolling
						spriteBatch.Draw(PineappleCannonTex, new Rectangle(enemyList[i].pos.X, enemyList[i].pos.Y, 350, 84),
							new Rectangle(0, ((anim % 8) * 84), 350, 84), Color.White, (float)(Math.PI + 0.7), new Vector2(308, size/2),
							 SpriteEffects.FlipHorizontally, 0.3f);
					}
				}
			}
			
			//
			//  Wind animation and scrolling background clouds
			//

			spriteBatch.Draw(WindTex, new Rectangle(0, 0, Level.SegmentWidth, Level.SegmentHeight),
									new Rectangle(((anim % 24) * 85), 0, 85, 63), Color.White);


			spriteBatch.Draw(ScrollCloudsTex, new Rectangle(0, 400, 800, 200),
			   new Rectangle(scrollIndex, 0, 800, 200), Color.White);




			if (ShowScore == false)
			{
				spriteBatch.DrawString(font, "Enemies Destroyed: " + NumEnemiesHit.ToString(), new Vector2(53.0f, 53.0f), Color.Black);
				spriteBatch.DrawString(font, "Enemies Destroyed: " + NumEnemiesHit.ToString(), new Vector2(50.0f, 50.0f), Color.Yellow);

				spriteBatch.DrawString(font, "Distance: " + Progress.ToString() + " / " + TotalDistance.ToString(), new Vector2(303.0f, 553.0f), Color.Black);
				spriteBatch.DrawString(font, "Distance: " + Progress.ToString() + " / " + TotalDistance.ToString(), new Vector2(300.0f, 550.0f), Color.YellowGreen);

				// fuel gage (actually steam body pressure - yeah I know...)
				spriteBatch.DrawString(font, "Energy", new Vector2(703.0f, 33.0f), Color.Black);
				spriteBatch.DrawString(font, "Energy", new Vector2(700.0f, 30.0f), Color.YellowGreen);

				// create transparent energy gage bar
				//   must be drawn before gage reflector

				spriteBatch.Draw(EBarBGTex, new Rectangle(722, 60 + (145 - EBarSize), 11, EBarSize), Color.Yellow);
				spriteBatch.Draw(EnergyBarTex, new Rectangle(700, 60, EnergyBarTex.Width, EnergyBarTex.Height), Color.White);
			}
			else
			{
				if (playerWins == true)
				{
					// if we ended up at the distance, got 1000 points
					spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(303.0f, 53.0f), Color.Black);
					spriteBatch.DrawString(bigFont, "VICTORY!", new Vector2(300.0f, 50.0f), Color.YellowGreen);

					spriteBatch.DrawString(font, "Flight Completed: +1000 Pts.", new Vector2(153.0f, 253.0f), Color.Black);
					spriteBatch.DrawString(font, "Flight Completed: +1000 Pts.", new Vector2(150.0f, 250.0f), Color.White);

					spriteBatch.DrawString(font, "Enemies Destroyed: " + NumEnemiesHit.ToString() + " x 100 Pts.", new Vector2(153.0f, 203.0f), Color.Black);
					spriteBatch.DrawString(font, "Enemies Destroyed: " + NumEnemiesHit.ToString() + " x 100 Pts.", new Vector2(150.0f, 200.0f), Color.White);
				}
				else
				{
					// if we lost elevation
					spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(303.0f, 53.0f), Color.Black);
					spriteBatch.DrawString(bigFont, "DEFEAT!", new Vector2(300.0f, 50.0f), Color.YellowGreen);

					spriteBatch.DrawString(font, "Flight Failed: -1000 Pts.", new Vector2(153.0f, 253.0f), Color.Black);
					spriteBatch.DrawString(font, "Flight Failed: -1000 Pts.", new Vector2(150.0f, 250.0f), Color.Red);

				}
				spriteBatch.DrawString(font, "Distance: " + Progress.ToString() + " / " + TotalDistance.ToString(), new Vector2(153.0f, 153.0f), Color.Black);
				spriteBatch.DrawString(font, "Distance: " + Progress.ToString() + " / " + TotalDistance.ToString(), new Vector2(150.0f, 150.0f), Color.YellowGreen);

				spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(273.0f, 523.0f), Color.Black);
				spriteBatch.DrawString(font, "Press              to continue. ", new Vector2(270.0f, 520.0f), Color.White);

				spriteBatch.Draw(Game1.aButtonTex, new Rectangle(350, 510, 48, 48), Color.White);

			}

		}





		
		//
		// Control Movement of the Player - arrow or thumbstick (mario cart DS)
		//
		public void HandleInput()
		{
			CurrentState = Keyboard.GetState();			// see which keys are currentl active (1/60th of a second)
			curGPstate = GamePad.GetState(Game1.playerIndex);			// read gamepad if installed
			
			

			// for pause if needed...
			if (ShowScore == false)
			{
				if (IsButtonHit(Buttons.Start) || IsKeyHit(Keys.Escape))
				{
					Game1.PauseGame();
				}

				// normal player keyboard control
				if (CurrentState.IsKeyDown(Keys.Left) || curGPstate.IsButtonDown(Buttons.DPadLeft) || IsThumbLeftPressed() == true)
				{
					// Horizontal range is 0 to SegmentWidth - 32. The tilt is kept only while a
					// move is applied.
					if (pos.X > 0)
					{
						pos.X -= 2;
						rot = -0.2f;
					}
				}
				if (CurrentState.IsKeyDown(Keys.Right) || curGPstate.IsButtonDown(Buttons.DPadRight) || IsThumbRightPressed() == true)
				{
					if (pos.X < (Level.SegmentWidth - 32))
					{
						pos.X += 2;
						rot = 0.2f;
					}
				}
				// leveling out
				if (CurrentState.IsKeyUp(Keys.Left) && CurrentState.IsKeyUp(Keys.Right) && curGPstate.IsButtonUp(Buttons.DPadRight) && curGPstate.IsButtonUp(Buttons.DPadLeft) && IsThumbLeftPressed() == false && IsThumbRightPressed() == false)
					rot = 0.0f;

				// spit a seed out if no seed is in flight...
				if ((IsKeyHit(Keys.A) || IsKeyHit(Keys.D) || IsButtonHit(Buttons.X) || IsButtonHit(Buttons.RightTrigger)))
				{
					if (SeedInFlight == false)
					{
						SeedInFlight = true;
						SeedPos.X = pos.X;
						SeedPos.Y = (pos.Y + 32);
						SeedVel.X = 10;
						SeedVel.Y = 0;
						SpitTime = CurrentTime;

						SpitAnim = 0;
						Spitting = true;

						Sound.Play(Sounds.Spit);
					}
				}

				//pull AC up
				if ((CurrentState.IsKeyDown(Keys.Space) || CurrentState.IsKeyDown(Keys.S) || curGPstate.IsButtonDown(Buttons.A) || curGPstate.IsButtonDown(Buttons.B)) && isHit == false && (pos.Y > 0))
				{
					pos.Y -= 10;							// lift self up quickly
					Altitude += 10;							// lift self up quickly
				}
			}	
			else
			{
				//after the victory / defeat screen, press A to quit
				if (IsKeyHit(Keys.A) || IsButtonHit(Buttons.A))
				{
					gameOver = true;						// quit to the game view loop
					// A win gives 1000 plus 100 per enemy, e.g. 7 hits gives 1700. A loss costs
					// 1000 whatever the hits.
					if (playerWins == true)
					{
						Level.CurrentScore += 1000;			// best stat towards later bonuses
						Level.CurrentScore += NumEnemiesHit * 100;
					}
					else
					{
						Level.CurrentScore -= 1000;			// bad stat
					}
				}
			}


			// shift last keyboard state to current
			LastState = CurrentState;
			lastGPstate = curGPstate;

		}	// end of HandleInput() / Keyboard/Thumbstick Input


		// Two XNA Routines to determine if you just hit the key or button and when...
		// debounces them too...

		// Bool True if Specified Key has just been released
		public bool IsKeyHit(Keys key)
		{
			if (LastState.IsKeyDown(key) && CurrentState.IsKeyUp(key))
				return true;

			return false;
		}

		// Bool True if Specified Button has just been pressed
		public bool IsButtonHit(Buttons button)
		{
			if (curGPstate.IsButtonDown(button) && lastGPstate.IsButtonUp(button))
				return true;

			return false;
		}


		// Don't like these - these are helper functions to determine if stick pushed in direction
		public bool IsThumbRightPressed()
		{
			// Any positive left-stick X counts, with no threshold of its own.
			if (curGPstate.ThumbSticks.Left.X > 0)
			{
				return true;
			}
			return false;
		}

		// Don't like these - these are helper functions to determine if stick pushed in direction
		public bool IsThumbLeftPressed()
		{
			if (curGPstate.ThumbSticks.Left.X < 0)
			{
				return true;
			}
			return false;
		}

	}
}
