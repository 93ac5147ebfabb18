/*
 * Ultimate state that fires a series of wide piercing waves over a duration scaled by attack
 * speed, while showing an aim indicator parented to the character. OnEnter fires the first wave,
 * and a stopwatch in FixedUpdate fires the rest at even intervals until waveCount is reached.
 * While the state is active it turns the body toward the aim, blocks the primary through behaviour
 * and zooms the camera out, and OnExit undoes each of these. Public fields let SpecialAlt change
 * the wave count, damage type and multiplier before base.OnEnter uses them.
 */
using EntityStates;
using RoR2;
using RoR2.Projectile;
using RoR2.UI;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace Yuumi
{
    internal class Special : YuumiState
    {
        private float duration;
        public float baseDuration = 3.5f;
        public int waveCount = 7;
        private float stopwatch;
        private int firedCount = 0;
        /// <summary>
        /// Read when the state object is created, so Prefabs.CreatePrefabs must already have run.
        /// </summary>
        public GameObject projectilePrefab = Prefabs.yuumiUltProjectile;
        public DamageType damageType = DamageType.Generic;
        public float damageCoefficient = 2f;
        private Vector3 direction;
        private Transform childTransform;
        private GameObject indicator;
        private Transform indicatorChild;

        public override void OnEnter()
        {
            base.OnEnter();
            indicator = UnityEngine.Object.Instantiate(Prefabs.yuumiUltIndicator, base.transform);
            indicator.transform.localPosition = Vector3.zero;
            indicatorChild = indicator.transform.GetChild(0);
            // Attack speed is clamped to 1..16. At speed 0.8 the duration stays 3.5 s, at 2 it is
            // 1.75 s, and it never drops below about 0.22 s.
            duration = baseDuration / Mathf.Clamp(attackSpeedStat, 1, 16);
            StartAimMode(duration, false);
            // The direction is captured before the first Fire so that the opening wave has a
            // heading.
            direction = GetAimRay().direction;
            childTransform = FindModelChild("pawMuzzle");
            Fire();
            PlayAnimation("FullBody, Override", "Ult", "Special", 0.45f);
            AkSoundEngine.PostEvent(Sounds.Play_Yuumi_R_Cast, gameObject);
            behaviour.canExecutePrimary = false;
            CameraZoomOut();
        }

        public override void Update()
        {
            base.Update();
            // Runs every frame. Only the yaw of the aim is kept, so the indicator stays level and
            // turns around the vertical axis.
            if (indicatorChild)
            {
                Vector3 eulerAngles = Quaternion.LookRotation(inputBank.aimDirection, Vector3.up).eulerAngles;
                indicatorChild.localRotation = Quaternion.Euler(0, eulerAngles.y, 0);
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            UpdateDirection();           
            stopwatch += Time.fixedDeltaTime;
            // With 7 waves over 3.5 s the interval is 0.5 s. One wave fires in OnEnter and six
            // more fire here, the last near 3.0 s. Resetting the stopwatch to zero drops any
            // leftover time past the interval.
            if (stopwatch >= (duration / waveCount) && firedCount < waveCount)
            {
                stopwatch = 0f;
                Fire();
            }
            if (fixedAge >= duration && isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        protected virtual void UpdateDirection()
        {
            direction = GetAimRay().direction;
            // Only the horizontal part of the aim drives facing. An aim straight up or down gives
            // a zero vector and leaves the facing unchanged.
            Vector2 vector = Util.Vector3XZToVector2XY(inputBank.aimDirection);
            if (vector != Vector2.zero)
            {
                vector.Normalize();
                Vector3 moveVector = new Vector3(vector.x, 0f, vector.y).normalized;
                if (characterDirection)
                {
                    characterDirection.moveVector = moveVector;
                }
            }
        }

        private void Fire()
        {
            // Counted before the authority check, so every instance advances the same wave count.
            firedCount++;
            PlayAnimation("Ult, Override", "UltFire", "Special", 0.4f);
            EffectManager.SimpleMuzzleFlash(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Common/VFX/Muzzleflash1.prefab").WaitForCompletion(), gameObject, "bookMuzzle", false);
            AkSoundEngine.PostEvent(Sounds.Play_Yuumi_R_MisCast, gameObject);
            if (isAuthority)
            {
                // Each wave spawns 8 units ahead of the aim origin along the current direction,
                // and damageType overrides the prefab's type. For example, 12 damage x 2 gives 24
                // per wave.
                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = RollCrit(),
                    damage = characterBody.damage * damageCoefficient,
                    damageTypeOverride = damageType, 
                    damageColorIndex = DamageColorIndex.Default,
                    force = 500f,
                    owner = gameObject,
                    position = GetAimRay().origin + direction * 8,
                    procChainMask = default,
                    projectilePrefab = projectilePrefab,
                    rotation = Util.QuaternionSafeLookRotation(direction),
                    useFuseOverride = false,
                    useSpeedOverride = false,
                    target = null
                };
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Restores the camera and the primary skill, removes the indicator if it still exists
            // and sets the ultOver trigger on the animator.
            CameraZoomIn();
            behaviour.canExecutePrimary = true;
            if (indicator)
            {
                Destroy(indicator);
            }
            GetModelAnimator().SetTrigger("ultOver");
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
