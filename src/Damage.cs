/*
 * Holds tunable combat numbers, grouped by character plus a standalone Meteor pair. Each attack
 * has a damage amount and a paired Stun value, except Spikey_PlantDamage, which has no stun
 * partner.
 */
namespace Mutanimalz
{
    /// <summary>
    /// The fields are static and not readonly, so a change made at runtime is seen by every reader
    /// for the rest of the process.
    /// </summary>
    public static class Damage
    {
        // Beast
        public static int Beast_PunchAttack = 40;
        public static int Beast_PunchAttackStun = 200;
        public static int Beast_ButtAttack = 10;
        public static int Beast_ButtAttackStun = 200;
        public static int Beast_Shockwave = 35;
        public static int Beast_ShockwaveStun = 200;
        public static int Beast_RageAttack = 50;
        public static int Beast_RageAttackStun = 200;

        // Hawk
        public static int Hawk_SwoopAttack = 20;
        public static int Hawk_SwoopAttackStun = 100;
        public static int Hawk_Egg = 20;
        public static int Hawk_EggStun = 200;
        public static int Hawk_EggCluster = 20;
        public static int Hawk_EggClusterStun = 200;
        public static int Hawk_HawklingAttack = 10;
        public static int Hawk_HawklingAttackStun = 100;

        // Spikey
        public static int Spikey_Defence = 10;
        public static int Spikey_DefenceStun = 100;
        public static int Spikey_Spike = 20;
        public static int Spikey_SpikeStun = 250;
        public static int Spikey_PlantDamage = 35;

        // Meteor
        public static int Meteor = 100;
        public static int MeteorStun = 200;
    }
}
