/*
 * Registers three game hooks at startup. A stat hook raises movement and attack speed for two
 * buffs. A collision hook also makes projectiles owned by an attached character ignore the host's
 * hurtbox colliders. An impact hook switches the hit effect to a weaker one when the projectile
 * hits a collider without a HurtBox. In both On hooks every path calls orig exactly once, so the
 * game's own handling still runs.
 */
using R2API;
using UnityEngine;
using RoR2.Projectile;
using UnityEngine.Networking;
using System.Collections.Generic;
using RoR2;

namespace Yuumi
{
    class Hook
    {
        internal static void Hooks()
        {
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
            On.RoR2.Projectile.ProjectileController.IgnoreCollisionsWithOwner += ProjectileController_IgnoreCollisionsWithOwner;
            On.RoR2.Projectile.ProjectileSingleTargetImpact.OnProjectileImpact += ProjectileSingleTargetImpact_OnProjectileImpact;
        }

        private static void ProjectileSingleTargetImpact_OnProjectileImpact(On.RoR2.Projectile.ProjectileSingleTargetImpact.orig_OnProjectileImpact orig, ProjectileSingleTargetImpact self, ProjectileImpactInfo impactInfo)
        {
            // Matching by prefab identity limits the swap to projectiles that were set up with the
            // strong hit effect.
            if (self.impactEffect == Prefabs.projectileHitEffect)
            {
                if (impactInfo.collider)
                {
                    HurtBox hurtBox = impactInfo.collider.GetComponent<HurtBox>();
                    if (!hurtBox)
                    {
                        // The field is written on the component itself, so orig, and any later
                        // impact of this projectile, uses the weak effect.
                        self.impactEffect = Prefabs.projectileHitEffectWeak;
                    }
                }
            }
            orig(self, impactInfo);
        }

        private static void ProjectileController_IgnoreCollisionsWithOwner(On.RoR2.Projectile.ProjectileController.orig_IgnoreCollisionsWithOwner orig, ProjectileController self, bool shouldIgnore)
        {
            // shouldIgnore is passed through unchanged, so the host's colliders are ignored or
            // restored on the same call that handles the owner.
            if (self.owner && self.owner.GetComponent<AttachBehaviour>())
            {
                AttachBehaviour attachBehaviour = self.owner.GetComponent<AttachBehaviour>();
                if (attachBehaviour && attachBehaviour.AttachedBody)
                {
                    ModelLocator modelLocator = attachBehaviour.AttachedBody.GetComponent<ModelLocator>();
                    // Any missing model part ends the hook early, after the owner-only handling in
                    // orig.
                    if (!modelLocator)
                    {
                        orig(self, shouldIgnore);
                        return;
                    }
                    Transform modelTransform = modelLocator.modelTransform;
                    if (!modelTransform)
                    {
                        orig(self, shouldIgnore);
                        return;
                    }
                    HurtBoxGroup hurtBoxGroup = modelTransform.GetComponent<HurtBoxGroup>();
                    if (!hurtBoxGroup)
                    {
                        orig(self, shouldIgnore);
                        return;
                    }
                    HurtBox[] hurtBoxes = hurtBoxGroup.hurtBoxes;
                    // Every host hurtbox collider is paired with every projectile collider. For
                    // example, 2 hurtboxes with one collider each and a projectile with 1 collider
                    // give 2 IgnoreCollision calls.
                    for (int j = 0; j < hurtBoxes.Length; j++)
                    {
                        List<Collider> colliders = GetComponentsCache<Collider>.GetGameObjectComponents(hurtBoxes[j].gameObject);
                        for (int k = 0; k < colliders.Count; k++)
                        {
                            for (int l = 0; l < self.myColliders.Length; l++)
                            {
                                Physics.IgnoreCollision(colliders[k], self.myColliders[l], shouldIgnore);
                            }
                        }
                        // Each pooled list taken from GetComponentsCache is handed back once it
                        // has been used.
                        GetComponentsCache<Collider>.ReturnBuffer(colliders);
                    }
                }
            }
            orig(self, shouldIgnore);
        }

        /// <summary>
        /// With both buffs, moveSpeedMultAdd grows by 0.9 and attackSpeedMultAdd by 0.35. These
        /// additive terms are then combined by RecalculateStatsAPI.
        /// </summary>
        private static void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender.HasBuff(Prefabs.zoom))
            {
                args.moveSpeedMultAdd += 0.5f;
            }
            if (sender.HasBuff(Prefabs.zoomies))
            {
                args.moveSpeedMultAdd += 0.4f;
                args.attackSpeedMultAdd += 0.35f;
            }
        }


    }
}
