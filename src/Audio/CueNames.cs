/*
 * Holds the sound cue names that code passes to the sound manager's GetCue, so callers use
 * constants instead of literal strings. Most constants carry the same text as their own name. They
 * are grouped by game area: intro and menu, music, generic effects, doors, buttons and platforms,
 * then one set per creature and for various hazards and pickups. A few values differ from their
 * constant names, as noted below, so when you search sound data, look for the value rather than
 * the field name.
 */
namespace Mutanimalz.Audio
{
    public class CueNames
    {
        /// <summary>
        /// These are const fields, so their values are compiled into each caller; callers in other
        /// assemblies need rebuilding if a value changes.
        /// </summary>
        public const string Intro_Boom = "Intro_Boom";
        public const string Intro_Pad = "Intro_Pad";
        public const string Menu_Move = "Menu_Move";
        public const string Menu_Select = "Menu_Select";
        public const string Menu_Back = "Menu_Back";
        public const string Music_Theme = "Music_Theme";
        public const string Music_JungleJangle = "Music_JungleJangle";
        public const string Music_Wasteland = "Music_Wasteland";

        /// <summary>
        /// The constant is singular, but the cue name is plural: Hits.
        /// </summary>
        public const string Hit = "Hits";

        public const string Blast = "Blast";
        public const string Blast2 = "Blast2";

        public const string Morph_In = "Morph_In";
        public const string Morph_Out = "Morph_Out";
        public const string Spawn = "Spawn";
        public const string Crunch = "Crunch";

        public const string Landing = "Landing";
        public const string Metaldoor_Shut = "Metaldoor_Shut";

        public const string Button_Activate = "Button_Activate";
        public const string Button_Deactivate = "Button_Deactivate";

        public const string Platform_Start = "Platform_Start";
        public const string Platform_End = "Platform_End";

        public const string Beast_ButtAttack = "Beast_ButtAttack";
        public const string Beast_ButtAttack_Lands = "Beast_ButtAttack_Lands";
        public const string Beast_Deaths = "Beast_Deaths";
        public const string Beast_Hurts = "Beast_Hurts";
        public const string Beast_Punch = "Beast_Punch";
        public const string Beast_Stomp = "Beast_Stomp";
        public const string Beast_Charge = "Beast_Charge";

        /// <summary>
        /// The field ends in Hit, but the cue is Hawk_Cluster_Egg_Hits.
        /// </summary>
        public const string Hawk_Cluster_Egg_Hit = "Hawk_Cluster_Egg_Hits";
        public const string Hawk_Deaths = "Hawk_Deaths";
        public const string Hawk_Egg_Hatching = "Hawk_Egg_Hatching";
        public const string Hawk_Egg_Hits = "Hawk_Egg_Hits";
        public const string Hawk_Hurts = "Hawk_Hurts";
        public const string Hawk_Laying_Egg = "Hawk_Laying_Egg";
        public const string Hawk_Shitting_Eggs = "Hawk_Shitting_Eggs";
        public const string Hawk_Swoop = "Hawk_Swoop";
        public const string Hawk_Wings = "Hawk_Wings";

        public const string Spiky_Deaths = "Spiky_Deaths";
        public const string Spiky_Hit_Tiles = "Spiky_Hit_Tiles";
        public const string Spiky_Hurts = "Spiky_Hurts";
        public const string Spiky_Rolled_TakeDamage = "Spiky_Rolled_TakeDamage";
        public const string Spiky_Rollsup = "Spiky_Rollsup";
        public const string Spiky_Shoots = "Spiky_Shoots";

        public const string Plant_Trigger = "Plant_Trigger";

        public const string Ump_Deaths = "Ump_Deaths";
        public const string Ump_Hurts = "Ump_Hurts";

        /// <summary>
        /// BattleBallGong maps to the shorter cue name Gong.
        /// </summary>
        public const string BattleBallGong = "Gong";
        public const string BattleBallPickup = "BattleBallPickup";

        public const string Buzz = "Buzz";

        public const string KrokSnap = "KrokSnap";
        public const string KrokSnapKill = "KrokSnapKill";

        public const string PowerUp = "PowerUp";

        public const string Worm = "Worm";
        public const string WormEat = "WormEat";

        /// <summary>
        /// Unlike every other value here, this one is all lower case, and it does not match the
        /// capitalised constant name.
        /// </summary>
        public const string Earthquake = "earthquake";

        public const string Lazer = "Lazer";
    }
}
