/*
 * Holds the uint event IDs that the states pass to AkSoundEngine.PostEvent to play the character's
 * attach, detach and cast sounds. As static readonly fields, they are fixed once the class
 * initializes.
 */
namespace Yuumi
{
    /// <summary>
    /// Each value must match an event ID in a loaded sound bank for PostEvent to find the event.
    /// </summary>
    internal class Sounds
    {
        public static readonly uint Play_Yuumi_Projectile_Cast = 533594031u;
        public static readonly uint Play_Yuumi_Projectile_Mis = 640876683u;
        public static readonly uint Play_Yuumi_Heal = 1160417232u;
        public static readonly uint Play_Yuumi_Projectile_Hit = 1245312285u;
        public static readonly uint Play_Yuumi_Respawn = 1508446498u;
        public static readonly uint Play_Yuumi_Attack_Hit = 1606901872u;
        public static readonly uint Play_Yuumi_Attack_Cast = 1819453744u;
        public static readonly uint Play_Yuumi_Attach_Cast = 2197037373u;
        public static readonly uint Play_Yuumi_Attach = 2746753581u;
        public static readonly uint Play_Yuumi_R_Cast = 2811729350u;
        public static readonly uint Play_Yuumi_Detach = 3306639651u;
        public static readonly uint Play_Yuumi_R_Hit = 3474207650u;
        public static readonly uint Play_Yuumi_R_MisCast = 4140859361u;
        public static readonly uint Play_Yuumi_Projectile_Hit_Weak = 31870256u;
    }
}
