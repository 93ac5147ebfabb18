/*
 * Basic attack state. After a short wind-up it fires one projectile along the aim ray: a straight
 * shot when Yuumi is free, or a steering shot at higher damage when attachedBody is set. Both the
 * fire time and the end time scale with attack speed. The shot is fired once from FixedUpdate, and
 * only the authority spawns it and returns the machine to its main state.
 */
using EntityStates;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Yuumi
{
    internal class Primary : YuumiState
    {
        private float duration;
        private float minFireDuration;
        private GameObject projectilePrefab;
        private string anim;

        /// <summary>
        /// At attack speed 2, the state lasts 0.45/2 = 0.225 s and the shot leaves at 0.15/2 =
        /// 0.075 s.
        /// </summary>
        private float baseDuration = 0.45f;
        private float baseFireDuration = 0.15f;
        /// <summary>
        /// Default multiplier for the free shot. The attached branch in OnEnter raises it to 6.
        /// </summary>
        private float damageCoefficient = 1.5f;
        private bool fired;

        public override void OnEnter()
        {
            base.OnEnter();
            StartAimMode(2f, false);
            duration = baseDuration / attackSpeedStat;
            minFireDuration = baseFireDuration / attackSpeedStat;
            anim = "Attack";
            projectilePrefab = Prefabs.yuumiAttackProjectile;
            // An attached cast swaps to the prowling projectile and a 6x multiplier and posts a
            // different cast sound. The animation name stays "Attack" in both branches.
            if (attachedBody)
            {
                anim = "Attack";
                projectilePrefab = Prefabs.yuumiProwlingProjectile;
                damageCoefficient = 6f;
                AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Projectile_Cast, gameObject);
            }
            else
            {
                AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Attack_Cast, gameObject);
            }
            PlayAnimation("FullBody, Override", anim, "M1", duration);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // fired allows only one shot, so later ticks past minFireDuration do nothing. The
            // muzzle flash plays on every instance.
            if (fixedAge >= minFireDuration && !fired)
            {
                fired = true;
                Ray aimRay = GetAimRay();
                // Looks up the muzzle flash through Addressables and waits for it on each shot.
                EffectManager.SimpleMuzzleFlash(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Common/VFX/Muzzleflash1.prefab").WaitForCompletion(), gameObject, "pawMuzzle", false);
                if (isAuthority)
                {
                    // Damage is body damage times the multiplier, for example 12 x 1.5 = 18 when
                    // free or 12 x 6 = 72 when attached. Speed and fuse come from the prefab
                    // because both overrides are off.
                    FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                    {
                        crit = RollCrit(),
                        damage = characterBody.damage * damageCoefficient,
                        damageColorIndex = DamageColorIndex.Default,
                        force = 500f,
                        owner = gameObject,
                        position = aimRay.origin,
                        procChainMask = default,
                        projectilePrefab = projectilePrefab,
                        rotation = Util.QuaternionSafeLookRotation(aimRay.direction),
                        useFuseOverride = false,
                        useSpeedOverride = false,
                        target = null
                    };
                    ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                }
            }
            // Non-authority instances do not switch state here and wait for the authority's
            // change.
            if (fixedAge >= duration && isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
