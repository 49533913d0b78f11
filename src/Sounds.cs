/*
 * Names the game's sound effects as the Sounds enum, giving each of its 35 members a fixed integer
 * from 0 to 34.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework.GamerServices;

namespace BobbinsQuest
{
    /// <summary>
    /// List out the names, names if files or it's value 
    /// will probably get confused later.
    /// </summary>
    public enum Sounds
    {
        /// <summary>
        /// The values are written out and run with no gaps, so a new member would take 35, and
        /// existing numbers should stay put if anything stores them or indexes by them.
        /// </summary>
        SwordSwish = 0,
        PlayerHit = 1,
        Chomp = 2,
        EatOrange = 3,
        EatBanana = 4,
        BossHit = 5,
        BossCackle = 6,
        BossAttackShout = 7,
        GameOver = 8,
        FatKid = 9,
        StomachHurts = 10,
        Pop = 11,
        Squish = 12,
        Boom = 13,
        Spit = 14,
        Charge = 15,
        Hup = 16,
        FormRanks = 17,
        OrangeHit = 18,
        OrangeRaar = 19,
        Vengence = 20,
        Bink = 21,
        LetsGo = 22,
        Tink = 23,
        MangoZombie = 24,
        ShortRumble = 25,
        LongRumble = 26,
        Hey = 27,
        NoThanks = 28,
        Woah = 29,
        WoahFall = 30,
        Uhh = 31,
        MelonGoAway = 32,
        MelonHey = 33,
        GrapeDrone = 34
    };
}
