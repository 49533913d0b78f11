/*
 * Holds the changeable state of one unit, such as position, health, facing and death flags, as
 * public fields that other code reads and writes directly.
 */
using System;

using Microsoft.Xna.Framework;

namespace BobbinsQuest
{
    class UnitData
    {
        public Point pos; // tile position
        public Vector2 fpos; // colision position
        public int unitLevel; // what level is Bobbin.

        public int hp;
        public int state;
        public int stopLocation;
        public int size;
        public float rot;
        public Boolean isAttacking;
        public Boolean isDying;
        public Boolean isDead;
        public float dir;
        public int deathTime;

        public UnitData()
        {
            hp = 3;
            state = 0;
            pos = new Point(0, 0);
            fpos = new Vector2(0.0f, 0.0f);
            // The default stopping point is half a level segment; hp starts at 3, size at 64 and
            // dir at 1.0.
            stopLocation = Level.SegmentWidth / 2;
            size = 64;
            rot = 0.0f;
            isAttacking = false;
            isDying = false;
            isDead = false;
            dir = 1.0f;
            deathTime = 0;
            unitLevel = 0;
        }

    }
}
