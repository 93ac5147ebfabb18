// Stand-in for the generated hook library (On.RoR2.Projectile): each hook gets the next as orig, and
// the last one gets the game's plain method.
using System.Collections.Generic;
using RoR2.Projectile;

namespace On.RoR2.Projectile
{
    public static class ProjectileController
    {
        public delegate void orig_IgnoreCollisionsWithOwner(global::RoR2.Projectile.ProjectileController self, bool shouldIgnore);
        public delegate void hook_IgnoreCollisionsWithOwner(orig_IgnoreCollisionsWithOwner orig, global::RoR2.Projectile.ProjectileController self, bool shouldIgnore);

        static readonly List<hook_IgnoreCollisionsWithOwner> hooks = new List<hook_IgnoreCollisionsWithOwner>();

        public static event hook_IgnoreCollisionsWithOwner IgnoreCollisionsWithOwner
        {
            add => hooks.Add(value);
            remove => hooks.Remove(value);
        }

        internal static void Call(global::RoR2.Projectile.ProjectileController self, bool shouldIgnore)
        {
            orig_IgnoreCollisionsWithOwner call = (s, b) => s.IgnoreOwnerHurtBoxes(b);
            foreach (hook_IgnoreCollisionsWithOwner hook in hooks)
            {
                orig_IgnoreCollisionsWithOwner next = call;
                call = (s, b) => hook(next, s, b);
            }
            call(self, shouldIgnore);
        }
    }

    public static class ProjectileSingleTargetImpact
    {
        public delegate void orig_OnProjectileImpact(global::RoR2.Projectile.ProjectileSingleTargetImpact self, ProjectileImpactInfo impactInfo);
        public delegate void hook_OnProjectileImpact(orig_OnProjectileImpact orig, global::RoR2.Projectile.ProjectileSingleTargetImpact self, ProjectileImpactInfo impactInfo);

        static readonly List<hook_OnProjectileImpact> hooks = new List<hook_OnProjectileImpact>();

        public static event hook_OnProjectileImpact OnProjectileImpact
        {
            add => hooks.Add(value);
            remove => hooks.Remove(value);
        }

        internal static void Call(global::RoR2.Projectile.ProjectileSingleTargetImpact self, ProjectileImpactInfo impactInfo)
        {
            orig_OnProjectileImpact call = (s, i) => s.Impact(i);
            foreach (hook_OnProjectileImpact hook in hooks)
            {
                orig_OnProjectileImpact next = call;
                call = (s, i) => hook(next, s, i);
            }
            call(self, impactInfo);
        }
    }
}
