// Stand-in for the generated hook library (On.RoR2.Projectile): each hook gets the next as orig, and
// the last one gets the game's plain method.
using System;
using System.Collections.Generic;
using RoR2.Projectile;

namespace On.RoR2.Projectile
{
    static class HookChain
    {
        internal static TOrig Build<THook, TOrig>(List<THook> hooks, TOrig plain, Func<THook, TOrig, TOrig> wrap)
        {
            foreach (THook hook in hooks)
                plain = wrap(hook, plain);
            return plain;
        }
    }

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
            orig_IgnoreCollisionsWithOwner plain = (s, b) => s.IgnoreOwnerHurtBoxes(b);
            HookChain.Build(hooks, plain, (hook, next) => (s, b) => hook(next, s, b))(self, shouldIgnore);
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
            orig_OnProjectileImpact plain = (s, i) => s.Impact(i);
            HookChain.Build(hooks, plain, (hook, next) => (s, i) => hook(next, s, i))(self, impactInfo);
        }
    }
}
