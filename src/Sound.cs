/*
 * A static wrapper over XACT audio. Initialize loads the engine, wave bank and sound bank from
 * Content\Audio and must run before any play call. Update pumps the engine, and Shutdown releases
 * everything.
 */
using Microsoft.Xna.Framework.Audio;

namespace BobbinsQuest
{
    public static class Sound
    {
        static AudioEngine engine;
        static WaveBank wavebank;
        static SoundBank soundbank;

        /// <summary>
        /// Play and PlayCue index this array by the integer value of a Sounds member, so its 35
        /// entries must follow that enum's order.
        /// </summary>
        static string[] cueNames = { "SwordSwish", "PlayerHit", "Chomp", "eatOrange", "eatBanana", "BananaPain",
                                       "BananaCackle", "BananaAttack", "GameOver", "DontBeAFatKid", "stomachHurts",
                                     "pop", "squish", "explosion", "spit", "charge", "hup", "formRanks", "OrangeHit",
                                        "OrangeRaar", "Vengence", "bink", "LetsGo", "tink", "MangoZombie", "shortRumble",
                                        "longRumble", "hey", "noThanks", "woah", "woahFall", "uhh", "melonGoAway",
                                        "melonHey","grapeDrone" 
                                   };

        /// <summary>
        /// Returns the cue so the caller can later pass it to Stop.
        /// </summary>
        public static Cue Play(Sounds sound)
        {
            Cue cue = soundbank.GetCue(cueNames[((int)sound)]);
            cue.Play();
            return cue;
        }

        /// <summary>
        /// Plays without returning a handle, so this sound cannot be stopped through Stop.
        /// </summary>
        public static void PlayCue(Sounds sound)
        {
            soundbank.PlayCue(cueNames[((int)sound)]);
        }

        public static void Update()
        {
            engine.Update();
        }

        public static void Stop(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }

        public static void Initialize()
        {
            engine = new AudioEngine("Content\\Audio\\FruitXNAsound.xgs");
            wavebank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");
            soundbank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
        }

        public static void Shutdown()
        {
            // Disposal runs in the reverse order of creation.
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }
    }
}
