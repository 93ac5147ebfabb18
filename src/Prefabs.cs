/*
 * Builds the shared buffs, effects and projectiles that the skill states use, and stores each one
 * in a static field that states such as Primary and Special read when they fire. CreatePrefabs
 * must run before any of those states are created, because they read these fields directly, and
 * Special reads yuumiUltProjectile in a field initializer. Most prefabs are renamed clones of
 * base-game Addressables assets or bundle assets that are then adjusted. Projectiles are cloned
 * with network registration and added to content, while effect clones are not networked. Hit
 * effects are built before the projectiles that store them as impact effects.
 */
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2.Audio;
using UnityEngine;
using RoR2.Orbs;
using UnityEngine.AddressableAssets;

namespace Yuumi
{
    internal class Prefabs
    {
        internal static GameObject ultHitEffect;
        internal static GameObject attackHitEffect;
        internal static GameObject projectileHitEffect;
        internal static GameObject yuumiAttackProjectile;
        internal static GameObject yuumiAttackProjectileGhost;
        internal static GameObject yuumiProwlingProjectile;
        internal static GameObject yuumiProwlingProjectileGhost;
        internal static GameObject yuumiUltProjectile;
        internal static GameObject yuumiUltProjectileGhost;
        internal static GameObject yuumiUltIndicator;
        internal static GameObject yuumiHealEffect;
        internal static GameObject yuumiShieldEffect;
        internal static GameObject AttachEffect;
        internal static GameObject attachAttachment;
        internal static GameObject DashTrailEffect;
        internal static GameObject DashTrailEffectQuick;
        internal static GameObject projectileHitEffectWeak;
        internal static GameObject yuumiIndicator;
        internal static LoopSoundDef projectileLoopDef;
        /// <summary>
        /// zoom and zoomies are non-stacking buffs. SecondaryAlt applies zoom and Secondary applies
        /// zoomies, both through SecondaryBuff.
        /// </summary>
        internal static BuffDef zoom;
        internal static BuffDef zoomies;
        internal static void CreatePrefabs()
        {
            projectileLoopDef = ScriptableObject.CreateInstance<LoopSoundDef>();
            projectileLoopDef.startSoundName = "Play_Yuumi_Projectile_Mis";
            zoom = ScriptableObject.CreateInstance<BuffDef>();
            zoom.iconSprite = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumip2");
            // With canStack false, a second cast while the buff is active does not add a second
            // stack.
            zoom.canStack = false;
            zoom.buffColor = Color.white;
            R2API.ContentAddition.AddBuffDef(zoom);
            zoomies = ScriptableObject.CreateInstance<BuffDef>();
            zoomies.iconSprite = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumip2");
            zoomies.canStack = false;
            zoomies.buffColor = Color.white;
            R2API.ContentAddition.AddBuffDef(zoomies);
            // Clones the Huntress tracking indicator without network registration, then reworks
            // its sprites in the loop below.
            yuumiIndicator = R2API.PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Huntress/HuntressTrackingIndicator.prefab").WaitForCompletion(), "YuumiIndicator", false);
            foreach (var item in yuumiIndicator.GetComponentsInChildren<SpriteRenderer>())
            {
                // Every sprite is first made fully transparent, so any sprite that misses the
                // branch below stays invisible.
                item.color = Color.clear;
                // Only sprites whose parent is the first child of its own parent get the new
                // sprite, a reset position, a 0.1 scale and a visible color.
                if (item.transform.parent.GetSiblingIndex() == 0)
                {
                    item.sprite = Assets.MainAssetBundle.LoadAsset<Sprite>("indicator2");
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localScale = Vector3.one * 0.1f;
                    // 55/255 is about 0.216 alpha, which gives a faint white.
                    item.color = new Color(1, 1, 1, 55f / 255f);
                }
            }

            // Two clones of the same bundle trail asset are registered with different numeric
            // arguments, 1.2 and 0.55. UtilityDash plays the quick one at the neck.
            DashTrailEffect = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("DashTrailEffect"), "YuumiAttachTrailEffect", false);
            Utils.RegisterEffect(DashTrailEffect, 1.2f);
            DashTrailEffectQuick = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("DashTrailEffect"), "YuumiDashrailEffectQuick", false);
            Utils.RegisterEffect(DashTrailEffectQuick, 0.55f);

            AttachEffect = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("AttachEffect"), "YuumiAttachEffect", false);
            // AttachEffect is not passed to Utils.RegisterEffect, so each of its instances is
            // removed by DestroyOnTimer after 2 seconds.
            AttachEffect.AddComponent<DestroyOnTimer>().duration = 2f;

            // The heal and shield effects are plain clones. SecondaryAlt and Secondary instantiate
            // them directly and destroy each copy after 2 seconds.
            yuumiHealEffect = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("HealEffect"), "YuumiHealEffect", false);
            yuumiShieldEffect = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("ShieldEffect"), "YuumiShieldEffect", false);

            // Loaded straight from the bundle and not cloned, so Special instantiates this asset
            // as it is.
            yuumiUltIndicator = Assets.MainAssetBundle.LoadAsset<GameObject>("UltIndicator");

            // Each hit effect is registered together with its own sound event name and must exist
            // before the projectiles below reference it.
            ultHitEffect = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Treebot/OmniImpactVFXSlashSyringe.prefab").WaitForCompletion(), "YuumiUltHitEffect", false);
            Utils.RegisterEffect(ultHitEffect, 1f, "Play_Yuumi_R_Hit");

            projectileHitEffect = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Common/VFX/OmniImpactVFXSlash.prefab").WaitForCompletion(), "YuumiProjectileHitEffect", false);
            Utils.RegisterEffect(projectileHitEffect, 1f, "Play_Yuumi_Projectile_Hit");

            // Uses the same base slash impact as projectileHitEffect, but is a separate clone with
            // its own sound event.
            projectileHitEffectWeak = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Common/VFX/OmniImpactVFXSlash.prefab").WaitForCompletion(), "YuumiProjectileHitEffectWeak", false);
            Utils.RegisterEffect(projectileHitEffectWeak, 1f, "Play_Yuumi_Projectile_Hit_Weak");

            attackHitEffect = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Common/VFX/OmniImpactVFX.prefab").WaitForCompletion(), "YuumiAttackHitEffect", false);
            Utils.RegisterEffect(attackHitEffect, 1f, "Play_Yuumi_Attack_Hit");

            // A bundle model gets a ProjectileGhostController and becomes the ghostPrefab of a
            // networked projectile, so the model follows that projectile visually.
            yuumiAttackProjectileGhost = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("BasicProjectile"), "YuumiBasicProjectileGhost", false);
            yuumiAttackProjectileGhost.AddComponent<ProjectileGhostController>();
            // Based on the Railgunner pistol projectile and registered for networking.
            yuumiAttackProjectile = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/DLC1/Railgunner/RailgunnerPistolProjectile.prefab").WaitForCompletion(), "YuumiAttackProjectile", true);
            yuumiAttackProjectile.GetComponent<ProjectileController>().ghostPrefab = yuumiAttackProjectileGhost;
            // A lifetime of 1 second at 80 units per second gives about 80 units of travel before
            // the shot expires.
            yuumiAttackProjectile.GetComponent<ProjectileSimple>().lifetime = 1f;
            // Removing the target finder means the basic shot never picks a target, so it keeps
            // the heading it was fired with.
            Object.Destroy(yuumiAttackProjectile.GetComponent<ProjectileDirectionalTargetFinder>());
            yuumiAttackProjectile.GetComponent<ProjectileSimple>().desiredForwardSpeed = 80f;
            yuumiAttackProjectile.GetComponent<ProjectileSingleTargetImpact>().impactEffect = attackHitEffect;
            ContentAddition.AddProjectile(yuumiAttackProjectile);

            yuumiProwlingProjectileGhost = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("ProwlingProjectile"), "YuumiProwlingProjectileGhost", false);
            yuumiProwlingProjectileGhost.AddComponent<ProjectileGhostController>();
            yuumiProwlingProjectile = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/DLC1/Railgunner/RailgunnerPistolProjectile.prefab").WaitForCompletion(), "YuumiProwlingProjectile", true);
            var controller = yuumiProwlingProjectile.GetComponent<ProjectileController>();
            controller.ghostPrefab = yuumiProwlingProjectileGhost;
            // The prowling shot keeps its target finder and steering. It looks 25 units ahead
            // within a 20 degree cone and turns toward what it finds at 90 degrees per second.
            yuumiProwlingProjectile.GetComponent<ProjectileSteerTowardTarget>().rotationSpeed = 90f;
            yuumiProwlingProjectile.GetComponent<ProjectileDirectionalTargetFinder>().lookRange = 25f;
            yuumiProwlingProjectile.GetComponent<ProjectileDirectionalTargetFinder>().lookCone = 20f;
            // A lifetime of 1.4 seconds at 80 units per second gives about 112 units of travel.
            yuumiProwlingProjectile.GetComponent<ProjectileSimple>().lifetime = 1.4f;
            yuumiProwlingProjectile.GetComponent<ProjectileSimple>().desiredForwardSpeed = 80f;
            yuumiProwlingProjectile.GetComponent<ProjectileSingleTargetImpact>().impactEffect = projectileHitEffect;
            ContentAddition.AddProjectile(yuumiProwlingProjectile);

            yuumiUltProjectileGhost = PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>("UltProjectile"), "YuumiUltProjectile", false);
            // The ghost's "trail" child, found through its ChildLocator, grows linearly from scale
            // 0 to full size over 0.23 seconds.
            var trail = yuumiUltProjectileGhost.transform.GetComponent<ChildLocator>().FindChild("trail").gameObject;
            var curve = trail.AddComponent<ObjectScaleCurve>();
            curve.timeMax = 0.23f;
            curve.useOverallCurveOnly = true;
            curve.overallCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            yuumiUltProjectileGhost.AddComponent<ProjectileGhostController>();
            // Based on Commando's FMJ projectile, which hits through a ProjectileOverlapAttack
            // hitbox rather than a single-target impact.
            yuumiUltProjectile = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/FMJRamping.prefab").WaitForCompletion(), "YuumiUltProjectile", true);
            yuumiUltProjectile.GetComponent<ProjectileController>().ghostPrefab = yuumiUltProjectileGhost;
            yuumiUltProjectile.GetComponent<ProjectileSimple>().lifetime = 0.6f;
            // Sets the first hitbox to 8 wide, 4 tall and 22 deep, centered 8 units back. At unit
            // parent scale it spans from 19 units behind to 3 units ahead of the projectile
            // origin.
            var hitbox = yuumiUltProjectile.GetComponent<HitBoxGroup>().hitBoxes[0].gameObject.transform;
            hitbox.localScale = new Vector3(8f, 4f, 22f);
            hitbox.localPosition = new Vector3(0f, 0f, -8f);
            yuumiUltProjectile.GetComponent<ProjectileOverlapAttack>().impactEffect = ultHitEffect;
            ContentAddition.AddProjectile(yuumiUltProjectile);

            // Loaded without cloning, so the material swap edits the loaded bundle asset itself.
            // Passing true lets the search include inactive children.
            attachAttachment = Assets.MainAssetBundle.LoadAsset<GameObject>("attachment");
            attachAttachment.GetComponentInChildren<MeshRenderer>(true).material = Addressables.LoadAssetAsync<Material>("RoR2/DLC1/EliteEarth/matAffixEarthSphereIndicator.mat").WaitForCompletion();
        }
    }
}
