/*
 * Models a catapult whose arm pivots about a fixed fulcrum in absolute coordinates. Each Update
 * recomputes the basket and spoon ends from the arm angle, and starts a fling when the player is
 * near the spoon and the eating flag is set. The fling runs in stages tracked by flingPlayer,
 * flying and descending. First the arm rotates while carrying the player, then the player moves
 * right and up, then only right, until distance from the fulcrum resets everything. Draw maps
 * absolute X to screen X using the player's relative and absolute positions, and needs Initialize
 * to have supplied textures.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace BobbinsQuest
{
    class Catapult
    {
        Point fulcrumPos,
              basketPos,
              spoonPos;

        Texture2D armTex,
                  basketTex;

        Vector2 armOrig,
                basketOrig;

        float armRot,
              basketArmLength,
              spoonArmLength;

        bool flingPlayer,
             flying,
             descending,
             playerProximity;

        int CurrentTime,
            LastTime,
            QueueMSGTime;

        public Catapult(int x, int y)
        {
            armRot = -0.6f;
            fulcrumPos = new Point(x, y);
            // Starting basket and spoon offsets; the first Update overwrites both from armRot.
            basketPos = new Point(fulcrumPos.X + 111, fulcrumPos.Y - 8);
            spoonPos = new Point(fulcrumPos.X - 327, fulcrumPos.Y);
            flingPlayer = false;
            QueueMSGTime = 0;
            // Length of the (111, 8) offset, about 111.3.
            basketArmLength = Vector2.Distance(new Vector2(111, 8), Vector2.Zero);
            spoonArmLength = 317;
            flying = false;
            descending = false;
        }

        public void Initialize(Texture2D basket, Texture2D arm)
        {
            basketTex = basket;
            armTex = arm;
            armOrig = new Vector2(337, 25);
            basketOrig = new Vector2(38, 10);
        }

        public void Update(int time, Player player)
        {
            CurrentTime += time;
            if (CurrentTime - LastTime > 47)
            {
                LastTime = CurrentTime;
            }
            // The basket end lies at angle armRot on a circle around the fulcrum. At armRot -0.6,
            // cos is 0.825 and sin is -0.565, giving about (+91, -62) after truncation.
            basketPos.X = fulcrumPos.X + (int)(basketArmLength * Math.Cos(armRot));
            basketPos.Y = fulcrumPos.Y + (int)(basketArmLength * Math.Sin(armRot));

            // The spoon end is opposite the basket (angle plus π) at radius 317. At armRot -0.6
            // that is about (-261, +178).
            spoonPos.X = fulcrumPos.X + (int)(spoonArmLength * Math.Cos(armRot + Math.PI));
            spoonPos.Y = fulcrumPos.Y + (int)(spoonArmLength * Math.Sin(armRot + Math.PI));

            if (flingPlayer)
            {
                // Stage one rotates the arm 0.1 rad per update from -0.6 to π/2+0.3 (about 1.87),
                // roughly 25 updates. The player is pinned to the spoon position computed before
                // this step's rotation.
                if (armRot < Math.PI / 2 + .3)
                {
                    player.absPosition.X = spoonPos.X;
                    player.absPosition.Y = spoonPos.Y;
                    player.relPosition.Y = spoonPos.Y;
                    armRot += .1f;
                    player.isFalling = true;
                    player.CorrectBGLoc();
                    flying = true;
                }
                else if (flying)
                {
                    // Stage two, after the arm stops, moves the player 10 right and 7 up per
                    // update.
                    player.absPosition.X += 10 ;
                    player.absPosition.Y -= 7;
                    player.relPosition.Y -= 7;
                    player.isFalling = true;
                    player.CorrectBGLoc();
                    
                }
                else if (descending)
                {
                    // Stage three moves the player horizontally only, with isFalling still set.
                    player.absPosition.X += 10 ;
                    player.isFalling = true;
                    player.CorrectBGLoc();
                }

                // Beyond 1400 units right of the fulcrum the climb ends. This check runs every
                // update, so descending is set again on each pass.
                if (player.absPosition.X - fulcrumPos.X > 1400)
                {
                    flying = false;
                    descending = true;
                }

                // Beyond 2400 units the fling finishes and the arm returns to its rest angle of
                // -0.6.
                if (player.absPosition.X - fulcrumPos.X > 2400)
                {
                    flingPlayer = false;
                    armRot = -.6f;
                    flying = false;
                    descending = false;
                }

            }
            else if (!flingPlayer && playerProximity)
            {
                
                // While the player stays near the spoon, the prompt reappears at most once per
                // 1500 ms.
                if (CurrentTime - QueueMSGTime > 1500 )
                {
                    FloatingText.QueueMessage(player.relPosition.X - 100, player.relPosition.Y - 100, 600, "Press Up Arrow!!", Color.Yellow);
                    QueueMSGTime = CurrentTime;
                }

                    if (player.isEating)
                    {
                        flingPlayer = true;

                    }
            }

            // Proximity is computed after the fling logic, so it only takes effect on the next
            // Update. Within 64 units of the spoon counts as near.
            if (Vector2.Distance(new Vector2(player.absPosition.X, player.absPosition.Y), new Vector2(spoonPos.X, spoonPos.Y)) < 64)
                playerProximity = true;
            else
                playerProximity = false;
        }

        public void Draw(SpriteBatch spriteBatch, Player player)
        {
            Point fulcrumScreenPos;
            // Screen X is the player's screen X plus the object's absolute offset from the player.
            // Y is used unchanged.
            fulcrumScreenPos.X = player.relPosition.X + (fulcrumPos.X - player.absPosition.X);
            fulcrumScreenPos.Y = fulcrumPos.Y;

           Point basketScreenPos;
            basketScreenPos.X = player.relPosition.X + (basketPos.X - player.absPosition.X);
            basketScreenPos.Y = basketPos.Y;

             
             // The arm is drawn rotated by armRot around texture origin (337, 25), placed at the
             // fulcrum.
             spriteBatch.Draw(armTex, new Rectangle(fulcrumScreenPos.X, fulcrumScreenPos.Y, armTex.Width, armTex.Height), 
                 new Rectangle(0, 0, armTex.Width, armTex.Height), Color.White, armRot, armOrig, SpriteEffects.None, .1f);

             // The basket is drawn unrotated, with origin (38, 10) at the basket end.
             spriteBatch.Draw(basketTex, new Rectangle(basketScreenPos.X, basketScreenPos.Y, basketTex.Width, basketTex.Height),
                 new Rectangle(0, 0, basketTex.Width, basketTex.Height), Color.White, 0.0f, basketOrig, SpriteEffects.None, 0.1f);
        }
    }
}
