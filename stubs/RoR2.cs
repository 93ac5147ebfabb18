// Stand-in for the game (RoR2 and its EntityStates): the plain game content that src/ loads, bodies,
// masters, health, items, buffs, skills, state machines, tracking and projectiles, written from what
// src/ calls. The host is this process, so it is both the server and the authority.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using R2API;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using static System.FormattableString;
using Object = UnityEngine.Object;

namespace RoR2
{
    public enum TeamIndex
    {
        None = -1,
        Neutral,
        Player,
        Monster
    }

    public enum HullClassification
    {
        Human
    }

    public enum DamageType
    {
        Generic,
        SlowOnHit
    }

    public enum DamageColorIndex
    {
        Default
    }

    public enum EffectIndex
    {
        Invalid = -1
    }

    public enum ItemIndex
    {
        None = -1
    }

    public struct ProcChainMask
    {
    }

    public class DamageInfo
    {
        public float damage;
        public bool crit;
        public GameObject attacker;
        public Vector3 position;
        public DamageType damageType;
    }

    public struct LayerIndex
    {
        public int intVal;

        public static readonly LayerIndex defaultLayer = new LayerIndex { intVal = 0 };
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 11 };
        public static readonly LayerIndex fakeActor = new LayerIndex { intVal = 12 };
        public static readonly LayerIndex projectile = new LayerIndex { intVal = 13 };
    }

    public static class Util
    {
        public static Vector2 Vector3XZToVector2XY(Vector3 vector) => new Vector2(vector.x, vector.z);
        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) => forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward);
        public static bool CheckRoll(float percentChance, CharacterMaster master = null) => UnityEngine.Random.value * 100f < percentChance;

        internal static string Text(Vector3 v) => Invariant($"({v.x:0.##}, {v.y:0.##}, {v.z:0.##})");
    }

    public static class Language
    {
        internal static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static string GetString(string token) => strings.TryGetValue(token, out string text) ? text : token;
    }

    public static class LegacyResourcesAPI
    {
        public static T Load<T>(string path) where T : Object => GameContent.Load(path) as T;
    }

    // The game's own content, built once per key, as plain prefabs outside the scene.
    internal static class GameContent
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static Object Load(string key)
        {
            if (key == "Prefabs/CharacterBodies/CommandoBody")
                key = "RoR2/Base/Commando/CommandoBody.prefab";
            if (!loaded.TryGetValue(key, out Object asset))
                loaded[key] = asset = Build(key);
            return asset;
        }

        static GameObject Prefab(string name) => new GameObject(name, false);

        static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject child = new GameObject(name, false);
            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = localPosition;
            return child;
        }

        static EntityStateMachine Machine(GameObject body, string name, Type initial, Type main)
        {
            EntityStateMachine machine = body.AddComponent<EntityStateMachine>();
            machine.customName = name;
            machine.initialStateType = new SerializableEntityStateType(initial);
            machine.mainStateType = new SerializableEntityStateType(main);
            return machine;
        }

        static Object Build(string key)
        {
            string name = key.Substring(key.LastIndexOf('/') + 1).Split('.')[0];
            switch (key)
            {
                case "RoR2/Base/Commando/CommandoBody.prefab":
                    return CommandoBody();
                case "RoR2/Base/Commando/CommandoMonsterMaster.prefab":
                    GameObject master = Prefab(name);
                    CharacterMaster characterMaster = master.AddComponent<CharacterMaster>();
                    characterMaster.bodyPrefab = (GameObject)Load("RoR2/Base/Commando/CommandoBody.prefab");
                    characterMaster.teamIndex = TeamIndex.Monster;
                    master.AddComponent<Inventory>();
                    return master;
                case "RoR2/Base/Huntress/HuntressTrackingIndicator.prefab":
                    GameObject indicator = Prefab(name);
                    Child(Child(indicator, "Holder", Vector3.zero), "Arrow", Vector3.zero).AddComponent<SpriteRenderer>();
                    Child(Child(indicator, "Holder2", Vector3.zero), "Ring", Vector3.zero).AddComponent<SpriteRenderer>();
                    return indicator;
                case "RoR2/DLC1/Railgunner/RailgunnerPistolProjectile.prefab":
                    GameObject shot = Projectile(name, 60f);
                    shot.AddComponent<SphereCollider>();
                    shot.AddComponent<ProjectileDirectionalTargetFinder>();
                    shot.AddComponent<ProjectileSteerTowardTarget>();
                    shot.AddComponent<ProjectileSingleTargetImpact>();
                    return shot;
                case "RoR2/Base/Commando/FMJRamping.prefab":
                    GameObject wave = Projectile(name, 40f);
                    wave.AddComponent<ProjectileOverlapAttack>();
                    wave.AddComponent<HitBoxGroup>().hitBoxes = new[] { Child(wave, "Hitbox", Vector3.zero).AddComponent<HitBox>() };
                    return wave;
                case "RoR2/Base/Shaders/HGStandard.shader":
                    return new Shader { name = name };
                case "RoR2/DLC1/EliteEarth/matAffixEarthSphereIndicator.mat":
                    return new Material((Shader)Load("RoR2/Base/Shaders/HGStandard.shader")) { name = name };
                case "RoR2/Base/Common/VFX/Muzzleflash1.prefab":
                case "RoR2/Base/Common/VFX/OmniImpactVFX.prefab":
                case "RoR2/Base/Common/VFX/OmniImpactVFXSlash.prefab":
                case "RoR2/Base/Treebot/OmniImpactVFXSlashSyringe.prefab":
                    GameObject effect = Prefab(name);
                    effect.AddComponent<EffectComponent>();
                    return effect;
            }
            return null;
        }

        static GameObject Projectile(string name, float speed)
        {
            GameObject projectile = Prefab(name);
            projectile.layer = LayerIndex.projectile.intVal;
            projectile.AddComponent<NetworkIdentity>();
            projectile.AddComponent<ProjectileController>();
            projectile.AddComponent<ProjectileDamage>();
            ProjectileSimple simple = projectile.AddComponent<ProjectileSimple>();
            simple.desiredForwardSpeed = speed;
            simple.lifetime = 2f;
            return projectile;
        }

        static GameObject CommandoBody()
        {
            GameObject body = Prefab("CommandoBody");
            body.AddComponent<NetworkIdentity>();
            CharacterDirection direction = body.AddComponent<CharacterDirection>();
            CharacterBody characterBody = body.AddComponent<CharacterBody>();
            characterBody.baseNameToken = "COMMANDO_BODY_NAME";
            characterBody.baseMaxHealth = 110f;
            characterBody.levelMaxHealth = 33f;
            characterBody.baseMoveSpeed = 7f;
            characterBody.baseDamage = 12f;
            characterBody.levelDamage = 2.4f;
            characterBody.baseAttackSpeed = 1f;
            characterBody.baseCrit = 1f;
            characterBody.baseJumpPower = 15f;
            characterBody.baseJumpCount = 1;
            CharacterMotor motor = body.AddComponent<CharacterMotor>();
            body.AddComponent<InputBankTest>();
            CameraTargetParams cameraTargetParams = body.AddComponent<CameraTargetParams>();
            cameraTargetParams.cameraParams = ScriptableObject.CreateInstance<CharacterCameraParams>();
            ModelLocator modelLocator = body.AddComponent<ModelLocator>();
            HealthComponent health = body.AddComponent<HealthComponent>();
            body.AddComponent<Interactor>();
            body.AddComponent<InteractionDriver>();
            body.AddComponent<SfxLocator>();
            Rigidbody rigidbody = body.AddComponent<Rigidbody>();
            KinematicCharacterMotor kinematicMotor = body.AddComponent<KinematicCharacterMotor>();
            EntityStateMachine bodyMachine = Machine(body, "Body", null, typeof(GenericCharacterMain));
            EntityStateMachine weapon = Machine(body, "Weapon", typeof(Idle), typeof(Idle));
            EntityStateMachine slide = Machine(body, "Slide", typeof(Idle), typeof(Idle));
            CharacterDeathBehavior death = body.AddComponent<CharacterDeathBehavior>();
            death.deathStateMachine = bodyMachine;
            death.deathState = new SerializableEntityStateType(typeof(GenericCharacterDeath));
            body.AddComponent<NetworkStateMachine>().stateMachines = new[] { bodyMachine, weapon, slide };
            SkillLocator skills = body.AddComponent<SkillLocator>();
            skills.primary = body.AddComponent<GenericSkill>();
            skills.secondary = body.AddComponent<GenericSkill>();
            skills.utility = body.AddComponent<GenericSkill>();
            skills.special = body.AddComponent<GenericSkill>();
            body.AddComponent<TeamComponent>();

            GameObject modelBase = Child(body, "ModelBase", Vector3.zero);
            GameObject model = Child(modelBase, "mdlCommandoDualies", Vector3.zero);
            Animator animator = model.AddComponent<Animator>();
            model.AddComponent<ChildLocator>();
            Material material = new Material((Shader)Load("RoR2/Base/Shaders/HGStandard.shader")) { name = "matCommandoDualies" };
            SkinnedMeshRenderer renderer = Child(model, "CommandoMesh", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
            renderer.material = material;
            CharacterModel characterModel = model.AddComponent<CharacterModel>();
            characterModel.body = characterBody;
            characterModel.baseRendererInfos = new[] { new CharacterModel.RendererInfo { renderer = renderer, defaultMaterial = material, defaultShadowCastingMode = ShadowCastingMode.On } };
            GameObject hurtBoxObject = Child(model, "HurtBox", new Vector3(0f, 1f, 0f));
            hurtBoxObject.layer = LayerIndex.entityPrecise.intVal;
            CapsuleCollider capsule = hurtBoxObject.AddComponent<CapsuleCollider>();
            HurtBox hurtBox = hurtBoxObject.AddComponent<HurtBox>();
            HurtBoxGroup hurtBoxGroup = model.AddComponent<HurtBoxGroup>();
            hurtBox.healthComponent = health;
            hurtBox.isBullseye = true;
            hurtBox.hurtBoxGroup = hurtBoxGroup;
            hurtBoxGroup.hurtBoxes = new[] { hurtBox };
            hurtBoxGroup.mainHurtBox = hurtBox;
            hurtBoxGroup.bullseyeCount = 1;
            GameObject cameraPivot = Child(body, "CameraPivot", new Vector3(0f, 1.6f, 0f));
            GameObject aimOrigin = Child(body, "AimOrigin", new Vector3(0f, 1.5f, 0f));

            characterBody.aimOriginTransform = aimOrigin.transform;
            modelLocator.modelTransform = model.transform;
            modelLocator.modelBaseTransform = modelBase.transform;
            direction.targetTransform = modelBase.transform;
            direction.modelAnimator = animator;
            motor.characterDirection = direction;
            kinematicMotor.CharacterController = motor;
            kinematicMotor.Capsule = capsule;
            kinematicMotor.Rigidbody = rigidbody;
            cameraTargetParams.cameraPivotTransform = cameraPivot.transform;
            return body;
        }
    }

    public class TeamComponent : MonoBehaviour
    {
        public TeamIndex teamIndex;
    }

    public class UnlockableDef : ScriptableObject
    {
    }

    public class CharacterCameraParams : ScriptableObject
    {
    }

    public class RootMotionAccumulator : MonoBehaviour
    {
    }

    public class VehicleSeat : MonoBehaviour
    {
        public CharacterBody currentPassengerBody;

        public void EjectPassenger()
        {
            if (currentPassengerBody)
                currentPassengerBody.currentVehicle = null;
            currentPassengerBody = null;
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        [Flags]
        public enum BodyFlags
        {
            None = 0,
            IgnoreFallDamage = 1,
            ImmuneToExecutes = 2
        }

        public class TimedBuff
        {
            public BuffDef buffDef;
            public float timer;
        }

        public string baseNameToken, subtitleNameToken;
        public BodyFlags bodyFlags;
        public bool rootMotionInMainState;
        public float mainRootSpeed;
        public float baseMaxHealth, levelMaxHealth, baseRegen, levelRegen, baseMaxShield, levelMaxShield;
        public float baseMoveSpeed, levelMoveSpeed, baseAcceleration, baseJumpPower, levelJumpPower;
        public float baseDamage, levelDamage, baseAttackSpeed, levelAttackSpeed, baseCrit, levelCrit, baseArmor, levelArmor;
        public int baseJumpCount;
        public float sprintingSpeedMultiplier;
        public bool wasLucky, hideCrosshair, isChampion;
        public Transform aimOriginTransform;
        public HullClassification hullClassification;
        public Texture portraitIcon;
        public VehicleSeat currentVehicle;
        public uint skinIndex;
        public Color bodyColor;

        public float level = 1f;
        public CharacterMaster master;
        public Inventory inventory;
        public bool isPlayerControlled, isSprinting;
        public float maxHealth, moveSpeed, attackSpeed, damage, crit, jumpPower;
        public List<TimedBuff> timedBuffs = new List<TimedBuff>();

        public SkillLocator skillLocator => GetComponent<SkillLocator>();
        public HealthComponent healthComponent => GetComponent<HealthComponent>();
        public TeamComponent teamComponent => GetComponent<TeamComponent>();
        public Vector3 corePosition => transform.position;
        public Vector3 aimOrigin => aimOriginTransform ? aimOriginTransform.position : transform.position;

        public HurtBox mainHurtBox
        {
            get
            {
                ModelLocator modelLocator = GetComponent<ModelLocator>();
                HurtBoxGroup group = modelLocator && modelLocator.modelTransform ? modelLocator.modelTransform.GetComponent<HurtBoxGroup>() : null;
                return group ? group.mainHurtBox : null;
            }
        }

        public float radius
        {
            get
            {
                KinematicCharacterMotor motor = GetComponent<KinematicCharacterMotor>();
                return motor && motor.Capsule ? motor.Capsule.radius : 1f;
            }
        }

        void Awake()
        {
            RecalculateStats();
            healthComponent.health = healthComponent.fullHealth;
        }

        void FixedUpdate()
        {
            foreach (TimedBuff buff in timedBuffs)
                buff.timer -= Time.fixedDeltaTime;
            if (timedBuffs.RemoveAll(b => b.timer <= 0f) > 0)
                RecalculateStats();
        }

        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            TimedBuff existing = timedBuffs.FirstOrDefault(b => b.buffDef == buffDef);
            if (existing != null && !buffDef.canStack)
                existing.timer = Math.Max(existing.timer, duration);
            else
                timedBuffs.Add(new TimedBuff { buffDef = buffDef, timer = duration });
            RecalculateStats();
        }

        public bool HasBuff(BuffDef buffDef) => timedBuffs.Any(b => b.buffDef == buffDef);

        public void RecalculateStats()
        {
            float levels = level - 1f;
            float oldMaxHealth = maxHealth;
            maxHealth = baseMaxHealth + levelMaxHealth * levels;
            damage = baseDamage + levelDamage * levels;
            crit = baseCrit + levelCrit * levels;
            jumpPower = baseJumpPower + levelJumpPower * levels;
            RecalculateStatsAPI.StatHookEventArgs args = new RecalculateStatsAPI.StatHookEventArgs();
            RecalculateStatsAPI.Raise(this, args);
            moveSpeed = (baseMoveSpeed + levelMoveSpeed * levels) * (1f + args.moveSpeedMultAdd);
            attackSpeed = (baseAttackSpeed + levelAttackSpeed * levels) * (1f + args.attackSpeedMultAdd);
            HealthComponent health = healthComponent;
            if (health)
            {
                health.fullHealth = maxHealth;
                if (oldMaxHealth > 0f && maxHealth > oldMaxHealth)
                    health.health += maxHealth - oldMaxHealth;
            }
        }
    }

    public class PlayerCharacterMasterController : MonoBehaviour
    {
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex;

        public Inventory inventory => GetComponent<Inventory>();

        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            CharacterBody body = Instantiate(bodyPrefab, position, rotation).GetComponent<CharacterBody>();
            body.master = this;
            body.inventory = inventory;
            body.isPlayerControlled = GetComponent<PlayerCharacterMasterController>();
            body.teamComponent.teamIndex = teamIndex;
            return body;
        }
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health, shield, barrier, magnetiCharge;
        public CharacterBody body;
        public bool dontShowHealthbar;
        public float globalDeathEventChanceCoefficient = 1f;

        public float fullHealth { get; internal set; }
        public bool alive => health > 0f;

        void Awake()
        {
            body = GetComponent<CharacterBody>();
        }

        string State => Invariant($"health {health:0.##}/{fullHealth:0.##}, barrier {barrier:0.##}");

        public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen = true)
        {
            if (!alive)
                return 0f;
            float healed = Math.Max(0f, Math.Min(amount, fullHealth - health));
            health += healed;
            Console.WriteLine(Invariant($"{name} heals {healed:0.##}: {State}"));
            return healed;
        }

        public void AddBarrier(float value)
        {
            if (!alive)
                return;
            barrier = Math.Min(barrier + value, fullHealth);
            Console.WriteLine(Invariant($"{name} gains {value:0.##} barrier: {State}"));
        }

        public void TakeDamage(DamageInfo damageInfo)
        {
            TeamComponent attackerTeam = damageInfo.attacker ? damageInfo.attacker.GetComponent<TeamComponent>() : null;
            TeamComponent team = GetComponent<TeamComponent>();
            if (!alive || attackerTeam && team && attackerTeam.teamIndex == team.teamIndex)
                return;
            float amount = damageInfo.crit ? damageInfo.damage * 2f : damageInfo.damage;
            float absorbed = Math.Min(barrier, amount);
            barrier -= absorbed;
            health = Math.Max(0f, health - (amount - absorbed));
            string kind = (damageInfo.crit ? " crit" : "") + (damageInfo.damageType != DamageType.Generic ? " " + damageInfo.damageType : "");
            Console.WriteLine(Invariant($"{name} takes {amount:0.##}{kind} damage: {State}"));
            if (alive)
                return;
            Console.WriteLine($"{name} dies");
            CharacterDeathBehavior death = GetComponent<CharacterDeathBehavior>();
            if (death)
                death.OnDeath();
            else
                Destroy(gameObject);
        }
    }

    public class CharacterDeathBehavior : MonoBehaviour
    {
        public EntityStateMachine deathStateMachine;
        public SerializableEntityStateType deathState;

        public void OnDeath()
        {
            if (deathStateMachine)
                deathStateMachine.SetNextState(deathState.Instantiate());
        }
    }

    public class HurtBox : MonoBehaviour
    {
        public enum DamageModifier
        {
            Normal
        }

        public HealthComponent healthComponent;
        public bool isBullseye;
        public DamageModifier damageModifier;
        public HurtBoxGroup hurtBoxGroup;
        public int indexInGroup;
    }

    public class HurtBoxGroup : MonoBehaviour
    {
        public HurtBox[] hurtBoxes = new HurtBox[0];
        public HurtBox mainHurtBox;
        public int bullseyeCount;
        int deactivatorCounter;

        // Above zero, every hurtbox of the group is inactive.
        public int hurtBoxesDeactivatorCounter
        {
            get => deactivatorCounter;
            set
            {
                deactivatorCounter = value;
                foreach (HurtBox hurtBox in hurtBoxes)
                    hurtBox.gameObject.SetActive(value <= 0);
            }
        }
    }

    public class ChildLocator : MonoBehaviour
    {
        public Transform FindChild(string childName) => Find(transform, childName);

        static Transform Find(Transform parent, string childName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                Transform found = child.name == childName ? child : Find(child, childName);
                if (found)
                    return found;
            }
            return null;
        }
    }

    public class CharacterDirection : MonoBehaviour
    {
        public Vector3 moveVector;
        public Transform targetTransform, overrideAnimatorForwardTransform;
        public RootMotionAccumulator rootMotionAccumulator;
        public Animator modelAnimator;
        public bool driveFromRootRotation;
        public float turnSpeed = 360f;
        public float yaw;

        public Vector3 forward
        {
            get => Quaternion.Euler(0f, yaw, 0f) * Vector3.forward;
            set
            {
                if (Util.Vector3XZToVector2XY(value) != Vector2.zero)
                    yaw = (float)Math.Atan2(value.x, value.z) * Mathf.Rad2Deg;
            }
        }

        void Awake()
        {
            yaw = transform.rotation.eulerAngles.y;
        }

        void FixedUpdate()
        {
            if (Util.Vector3XZToVector2XY(moveVector) != Vector2.zero)
            {
                float target = (float)Math.Atan2(moveVector.x, moveVector.z) * Mathf.Rad2Deg;
                float turn = Mathf.Repeat(target - yaw + 180f, 360f) - 180f;
                float step = turnSpeed * Time.fixedDeltaTime;
                yaw += Mathf.Clamp(turn, -step, step);
            }
            if (targetTransform)
                targetTransform.rotation = Quaternion.Euler(0f, yaw, 0f);
        }
    }

    public class CharacterMotor : MonoBehaviour
    {
        public float walkSpeedPenaltyCoefficient = 1f;
        public CharacterDirection characterDirection;
        public bool muteWalkMotion, disableAirControlUntilCollision, generateParametersOnAwake;
        public float mass = 100f;
        public float airControl = 0.25f;
        public Vector3 velocity, rootMotion, moveDirection;
        public bool isGrounded;

        public KinematicCharacterMotor Motor => GetComponent<KinematicCharacterMotor>();

        void Awake()
        {
            isGrounded = transform.position.y <= 0f;
        }

        // Root motion and walking move the body directly; gravity pulls it down to the ground at y = 0.
        void FixedUpdate()
        {
            KinematicCharacterMotor motor = Motor;
            if (motor && motor.ungroundRequested)
            {
                motor.ungroundRequested = false;
                isGrounded = false;
            }
            if (!isGrounded)
                velocity.y -= 30f * Time.fixedDeltaTime;
            CharacterBody body = GetComponent<CharacterBody>();
            Vector3 position = transform.position + rootMotion + (moveDirection * (body ? body.moveSpeed : 0f) + velocity) * Time.fixedDeltaTime;
            rootMotion = Vector3.zero;
            isGrounded = position.y <= 0f && velocity.y <= 0f;
            if (isGrounded)
            {
                position.y = 0f;
                velocity.y = 0f;
            }
            transform.position = position;
        }
    }

    public class InputBankTest : MonoBehaviour
    {
        public struct ButtonState
        {
            public bool down, justPressed;

            public void PushState(bool newState)
            {
                justPressed = newState && !down;
                down = newState;
            }
        }

        public Vector3 moveVector;
        public Vector3 aimDirection = Vector3.forward;
        public ButtonState skill1, skill2, skill3, skill4, jump;

        public Vector3 aimOrigin
        {
            get
            {
                CharacterBody body = GetComponent<CharacterBody>();
                return body ? body.aimOrigin : transform.position;
            }
        }
    }

    public class CameraTargetParams : MonoBehaviour
    {
        public enum AimType
        {
            Standard,
            Aura
        }

        public class AimRequest : IDisposable
        {
            public readonly AimType aimType;
            readonly CameraTargetParams owner;

            internal AimRequest(AimType aimType, CameraTargetParams owner)
            {
                this.aimType = aimType;
                this.owner = owner;
            }

            public void Dispose()
            {
                if (owner)
                    owner.aimRequests.Remove(this);
            }
        }

        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public Vector2 recoil;
        public bool dontRaycastToPivot;
        public List<AimRequest> aimRequests = new List<AimRequest>();

        public AimRequest RequestAimType(AimType aimType)
        {
            AimRequest request = new AimRequest(aimType, this);
            aimRequests.Add(request);
            return request;
        }
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform, modelBaseTransform;
        public bool dontReleaseModelOnDeath, autoUpdateModelTransform, dontDetatchFromParent, noCorpse, normalizeToFloor, preserveModel;
    }

    public class TemporaryOverlay : MonoBehaviour
    {
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }

        public CharacterBody body;
        public RendererInfo[] baseRendererInfos = new RendererInfo[0];
        public bool autoPopulateLightInfos;
        public int invisibilityCount;
        public List<TemporaryOverlay> temporaryOverlays = new List<TemporaryOverlay>();
        SkinnedMeshRenderer mainSkinnedMeshRenderer;
    }

    public class SkinDef : ScriptableObject
    {
        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
        }

        public struct MeshReplacement
        {
        }

        public struct MinionSkinReplacement
        {
        }

        public struct ProjectileGhostReplacement
        {
        }

        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public UnlockableDef unlockableDef;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos;
        public GameObjectActivation[] gameObjectActivations;
        public MeshReplacement[] meshReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;

        // The activations name objects under rootObject; the same paths are looked up under the model.
        public void Apply(GameObject modelObject)
        {
            foreach (GameObjectActivation activation in gameObjectActivations)
            {
                string path = activation.gameObject.name;
                for (Transform t = activation.gameObject.transform.parent; t && t != rootObject.transform; t = t.parent)
                    path = t.name + "/" + path;
                Transform target = modelObject.transform.Find(path);
                if (target)
                    target.gameObject.SetActive(activation.shouldActivate);
            }
        }
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = new SkinDef[0];

        void Start()
        {
            CharacterModel model = GetComponent<CharacterModel>();
            if (model && model.body && model.body.skinIndex < skins.Length)
                ApplySkin((int)model.body.skinIndex);
        }

        public void ApplySkin(int skinIndex) => skins[skinIndex].Apply(gameObject);
    }

    public class Interactor : MonoBehaviour
    {
        public float maxInteractionDistance;
    }

    public class InteractionDriver : MonoBehaviour
    {
        public bool highlightInteractor;
    }

    public class SfxLocator : MonoBehaviour
    {
        public string deathSound, barkSound, openSound, landingSound, fallDamageSound, aliveLoopStart, aliveLoopStop;
    }

    public class AimAnimator : MonoBehaviour
    {
        public InputBankTest inputBank;
        public CharacterDirection directionComponent;
        public float pitchRangeMax, pitchRangeMin, yawRangeMin, yawRangeMax, pitchGiveupRange, yawGiveupRange, giveupDuration;
    }

    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType, mainStateType;
        public EntityState state;
        EntityState nextState;

        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName)
        {
            return gameObject.GetComponents<EntityStateMachine>().FirstOrDefault(m => m.customName == customName);
        }

        void Start()
        {
            EntityState initial = (initialStateType.stateType != null ? initialStateType : mainStateType).Instantiate();
            if (initial != null && state == null && nextState == null)
                SetState(initial);
        }

        void FixedUpdate()
        {
            if (nextState != null)
                SetState(nextState);
            state?.FixedUpdate();
        }

        void Update()
        {
            state?.Update();
        }

        public void SetNextState(EntityState newNextState)
        {
            newNextState.outer = this;
            nextState = newNextState;
        }

        public void SetNextStateToMain() => SetNextState(mainStateType.Instantiate());

        public bool CanInterruptState(InterruptPriority interruptPriority)
        {
            EntityState current = nextState ?? state;
            return current == null || current.GetMinimumInterruptPriority() <= interruptPriority;
        }

        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if (!CanInterruptState(interruptPriority))
                return false;
            SetNextState(newNextState);
            return true;
        }

        public void SetState(EntityState newState)
        {
            nextState = null;
            newState.outer = this;
            state?.OnExit();
            state = newState;
            Console.WriteLine($"{name} {customName}: {newState.GetType().Name}");
            newState.OnEnter();
        }
    }

    public class NetworkStateMachine : MonoBehaviour
    {
        public EntityStateMachine[] stateMachines = new EntityStateMachine[0];
    }

    public class SkillLocator : MonoBehaviour
    {
        public struct PassiveSkill
        {
            public bool enabled;
            public string skillNameToken, skillDescriptionToken;
            public Sprite icon;
        }

        public GenericSkill primary, secondary, utility, special;
        public PassiveSkill passiveSkill;

        public int GetSkillSlotIndex(GenericSkill skillSlot) => Array.IndexOf(new[] { primary, secondary, utility, special }, skillSlot);
    }

    public class GenericSkill : MonoBehaviour
    {
        public enum SkillOverridePriority
        {
            Default,
            Contextual
        }

        struct SkillOverride
        {
            public object source;
            public SkillDef skillDef;
            public SkillOverridePriority priority;
        }

        SkillFamily _skillFamily;
        List<SkillOverride> overrides = new List<SkillOverride>();
        internal EntityState launchedState;
        public SkillDef baseSkill;
        public SkillDef.BaseSkillInstanceData skillInstanceData;
        public int stock;
        public float rechargeStopwatch;

        public SkillFamily skillFamily => _skillFamily;
        public SkillDef skillDef { get; private set; }
        public int maxStock => skillDef ? skillDef.baseMaxStock : 0;
        public CharacterBody characterBody => GetComponent<CharacterBody>();
        public EntityStateMachine stateMachine => skillDef ? EntityStateMachine.FindByCustomName(gameObject, skillDef.activationStateMachineName) : null;

        void Awake()
        {
            if (_skillFamily && _skillFamily.variants.Length > 0)
                SetBaseSkill(_skillFamily.variants[0].skillDef);
        }

        public void SetBaseSkill(SkillDef newSkillDef)
        {
            baseSkill = newSkillDef;
            Refresh();
        }

        public void SetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            overrides.Add(new SkillOverride { source = source, skillDef = skillDef, priority = priority });
            Refresh();
        }

        public void UnsetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            overrides.RemoveAll(o => o.source == source && o.skillDef == skillDef && o.priority == priority);
            Refresh();
        }

        public bool HasSkillOverrideOfPriority(SkillOverridePriority priority) => overrides.Any(o => o.priority == priority);

        void Refresh()
        {
            SkillDef def = overrides.Count > 0 ? overrides.OrderBy(o => o.priority).Last().skillDef : baseSkill;
            if (def == skillDef)
                return;
            bool first = !skillDef;
            skillDef = def;
            skillInstanceData = def ? def.OnAssigned(this) : null;
            stock = def && (first || def.fullRestockOnAssign) ? def.baseMaxStock : Math.Min(stock, maxStock);
            rechargeStopwatch = 0f;
        }

        void FixedUpdate()
        {
            if (!skillDef || stock >= maxStock)
                return;
            EntityStateMachine machine = stateMachine;
            if (!(skillDef.beginSkillCooldownOnSkillEnd && machine && launchedState != null && machine.state == launchedState))
                RunRecharge(Time.fixedDeltaTime);
        }

        public void RunRecharge(float dt)
        {
            if (!skillDef || stock >= maxStock)
                return;
            rechargeStopwatch += dt;
            if (rechargeStopwatch < skillDef.baseRechargeInterval)
                return;
            stock = Math.Min(maxStock, stock + skillDef.rechargeStock);
            rechargeStopwatch = stock >= maxStock ? 0f : rechargeStopwatch - skillDef.baseRechargeInterval;
        }

        public bool ExecuteIfReady()
        {
            if (!skillDef || !skillDef.CanExecute(this))
                return false;
            skillDef.OnExecute(this);
            return true;
        }
    }

    public static class ViewablesCatalog
    {
        public class Node
        {
            public readonly string name;
            public readonly bool isFolder;
            public readonly Node parent;

            public Node(string name, bool isFolder, Node parent = null)
            {
                this.name = name;
                this.isFolder = isFolder;
                this.parent = parent;
            }
        }
    }

    public class SurvivorDef : ScriptableObject
    {
        public string cachedName, descriptionToken, outroFlavorToken, mainEndingEscapeFailureFlavorToken;
        public UnlockableDef unlockableDef;
        public Color primaryColor;
        public GameObject bodyPrefab, displayPrefab;
        public float desiredSortPosition;
    }

    public class BuffDef : ScriptableObject
    {
        public Sprite iconSprite;
        public bool canStack;
        public Color buffColor;
    }

    public class ItemDef : ScriptableObject
    {
        public ItemIndex itemIndex;
    }

    // Items 0 to 2 are plain items; the named ones follow.
    public static class ItemCatalog
    {
        public const int itemCount = 12;

        internal static ItemDef Define(int index, string name)
        {
            ItemDef def = ScriptableObject.CreateInstance<ItemDef>();
            def.itemIndex = (ItemIndex)index;
            def.name = name;
            return def;
        }
    }

    public static class RoR2Content
    {
        public static class Items
        {
            public static readonly ItemDef ExtraLife = ItemCatalog.Define(3, nameof(ExtraLife));
            public static readonly ItemDef ExtraLifeConsumed = ItemCatalog.Define(4, nameof(ExtraLifeConsumed));
        }
    }

    public static class DLC1Content
    {
        public static class Items
        {
            public static readonly ItemDef HealingPotion = ItemCatalog.Define(5, nameof(HealingPotion));
            public static readonly ItemDef BearVoid = ItemCatalog.Define(6, nameof(BearVoid));
            public static readonly ItemDef FragileDamageBonusConsumed = ItemCatalog.Define(7, nameof(FragileDamageBonusConsumed));
            public static readonly ItemDef HealingPotionConsumed = ItemCatalog.Define(8, nameof(HealingPotionConsumed));
            public static readonly ItemDef RegeneratingScrapConsumed = ItemCatalog.Define(9, nameof(RegeneratingScrapConsumed));
            public static readonly ItemDef ExtraLifeVoid = ItemCatalog.Define(10, nameof(ExtraLifeVoid));
            public static readonly ItemDef ExtraLifeVoidConsumed = ItemCatalog.Define(11, nameof(ExtraLifeVoidConsumed));
        }
    }

    public class Inventory : MonoBehaviour
    {
        public int[] itemStacks = new int[ItemCatalog.itemCount];

        bool Valid(ItemIndex itemIndex) => itemIndex >= 0 && (int)itemIndex < itemStacks.Length;

        public void GiveItem(ItemIndex itemIndex, int count = 1)
        {
            if (Valid(itemIndex) && count > 0)
                itemStacks[(int)itemIndex] += count;
        }

        public void RemoveItem(ItemIndex itemIndex, int count = 1)
        {
            if (Valid(itemIndex) && count > 0)
                itemStacks[(int)itemIndex] = Math.Max(0, itemStacks[(int)itemIndex] - count);
        }

        public int GetItemCount(ItemIndex itemIndex) => Valid(itemIndex) ? itemStacks[(int)itemIndex] : 0;
    }

    public class BullseyeSearch
    {
        public enum SortMode
        {
            None,
            Distance
        }

        public struct CandidateInfo
        {
            public HurtBox hurtBox;
            public float distanceSqr;
        }

        public bool filterByLoS;
        public Vector3 searchOrigin, searchDirection;
        public SortMode sortMode;
        public float maxDistanceFilter = float.PositiveInfinity;
        public float maxAngleFilter = 180f;
        public IEnumerable<CandidateInfo> candidatesEnumerable = new CandidateInfo[0];

        // Every live bullseye hurtbox within the distance and the angle of searchDirection.
        public void RefreshCandidates()
        {
            IEnumerable<CandidateInfo> candidates = Scene.Live<HurtBox>()
                .Where(h => h.enabled && h.isBullseye && h.healthComponent)
                .Select(h => new CandidateInfo { hurtBox = h, distanceSqr = (h.transform.position - searchOrigin).sqrMagnitude })
                .Where(c => c.distanceSqr <= maxDistanceFilter * maxDistanceFilter && Vector3.Angle(searchDirection, c.hurtBox.transform.position - searchOrigin) <= maxAngleFilter);
            if (sortMode == SortMode.Distance)
                candidates = candidates.OrderBy(c => c.distanceSqr);
            candidatesEnumerable = candidates.ToList();
        }

        public void FilterOutGameObject(GameObject gameObject)
        {
            candidatesEnumerable = candidatesEnumerable.Where(c => c.hurtBox.healthComponent.gameObject != gameObject);
        }

        public IEnumerable<HurtBox> GetResults() => candidatesEnumerable.Select(c => c.hurtBox);
    }

    public class Indicator
    {
        readonly GameObject owner;
        readonly GameObject visualizerPrefab;
        GameObject visualizer;
        bool isActive;
        Transform target;

        public Indicator(GameObject owner, GameObject visualizerPrefab)
        {
            this.owner = owner;
            this.visualizerPrefab = visualizerPrefab;
        }

        public bool active
        {
            get => isActive;
            set
            {
                isActive = value;
                Refresh();
            }
        }

        public Transform targetTransform
        {
            get => target;
            set
            {
                target = value;
                Refresh();
            }
        }

        // The visualizer sits on the target while the indicator is active and has one.
        void Refresh()
        {
            if (isActive && target && visualizerPrefab && owner)
            {
                if (!visualizer)
                    visualizer = Object.Instantiate(visualizerPrefab, target);
                else if (visualizer.transform.parent != target)
                    visualizer.transform.SetParent(target, false);
            }
            else if (visualizer)
                Object.Destroy(visualizer);
        }
    }

    public class HuntressTracker : MonoBehaviour
    {
        public float maxTrackingDistance = 20f;
        public float maxTrackingAngle = 20f;
        public float trackerUpdateFrequency = 10f;
        public float trackerUpdateStopwatch;
        public HurtBox trackingTarget;
        public CharacterBody characterBody;
        public InputBankTest inputBank;
        public TeamComponent teamComponent;
        public BullseyeSearch search;
        public Indicator indicator;

        protected void Awake()
        {
            characterBody = GetComponent<CharacterBody>();
            inputBank = GetComponent<InputBankTest>();
            teamComponent = GetComponent<TeamComponent>();
            search = new BullseyeSearch();
            indicator = new Indicator(gameObject, null);
        }

        protected void FixedUpdate()
        {
            trackerUpdateStopwatch += Time.fixedDeltaTime;
        }
    }

    public static class EffectManager
    {
        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit)
        {
            ModelLocator modelLocator = obj ? obj.GetComponent<ModelLocator>() : null;
            ChildLocator childLocator = modelLocator && modelLocator.modelTransform ? modelLocator.modelTransform.GetComponent<ChildLocator>() : null;
            Transform muzzle = childLocator ? childLocator.FindChild(muzzleName) : null;
            if (effectPrefab && muzzle)
                Object.Instantiate(effectPrefab, muzzle);
        }
    }

    public class EffectComponent : MonoBehaviour
    {
        public bool applyScale, parentToReferencedTransform, positionAtReferencedTransform;
        public EffectIndex effectIndex;
        public string soundName;

        void Start()
        {
            if (!string.IsNullOrEmpty(soundName))
                AkSoundEngine.PostEvent(soundName, gameObject);
        }
    }

    public class DestroyOnTimer : MonoBehaviour
    {
        public float duration;
        float age;

        void FixedUpdate()
        {
            age += Time.fixedDeltaTime;
            if (age >= duration)
                Destroy(gameObject);
        }
    }

    public class VFXAttributes : MonoBehaviour
    {
        public enum VFXPriority
        {
            Low,
            Always
        }

        public VFXPriority vfxPriority;
    }

    public class HitBox : MonoBehaviour
    {
    }

    public class HitBoxGroup : MonoBehaviour
    {
        public HitBox[] hitBoxes = new HitBox[0];
        public string groupName;
    }

    public class ObjectScaleCurve : MonoBehaviour
    {
        public float timeMax;
        public bool useOverallCurveOnly;
        public AnimationCurve overallCurve;
    }

    public static class GetComponentsCache<T>
    {
        static readonly Stack<List<T>> buffers = new Stack<List<T>>();

        public static List<T> GetGameObjectComponents(GameObject gameObject)
        {
            List<T> buffer = buffers.Count > 0 ? buffers.Pop() : new List<T>();
            buffer.AddRange(gameObject.GetComponents<T>());
            return buffer;
        }

        public static void ReturnBuffer(List<T> buffer)
        {
            buffer.Clear();
            buffers.Push(buffer);
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public class BaseSkillInstanceData
        {
        }

        public string skillName, skillNameToken, skillDescriptionToken, activationStateMachineName;
        public Sprite icon;
        public SerializableEntityStateType activationState;
        public InterruptPriority interruptPriority;
        public int baseMaxStock = 1;
        public float baseRechargeInterval = 1f;
        public bool beginSkillCooldownOnSkillEnd, canceledFromSprinting, isCombatSkill, mustKeyPress;
        public bool fullRestockOnAssign = true;
        public bool cancelSprintingOnActivation = true;
        public int rechargeStock = 1, requiredStock = 1, stockToConsume = 1;

        public virtual BaseSkillInstanceData OnAssigned(GenericSkill skillSlot) => null;

        public virtual bool IsReady(GenericSkill skillSlot) => skillSlot.stock >= requiredStock;

        public virtual bool CanExecute(GenericSkill skillSlot)
        {
            EntityStateMachine machine = skillSlot.stateMachine;
            return IsReady(skillSlot) && machine && machine.CanInterruptState(interruptPriority);
        }

        public virtual void OnExecute(GenericSkill skillSlot)
        {
            EntityState state = activationState.Instantiate();
            skillSlot.stateMachine.SetInterruptState(state, interruptPriority);
            skillSlot.launchedState = state;
            skillSlot.stock -= stockToConsume;
            if (cancelSprintingOnActivation)
                skillSlot.characterBody.isSprinting = false;
        }
    }

    public class SkillFamily : ScriptableObject
    {
        public struct Variant
        {
            public SkillDef skillDef;
            public UnlockableDef unlockableDef;
            public ViewablesCatalog.Node viewableNode;
        }

        public Variant[] variants = new Variant[0];
    }
}

namespace RoR2.Projectile
{
    public struct ProjectileImpactInfo
    {
        public Collider collider;
        public Vector3 estimatedPointOfImpact;
    }

    public struct FireProjectileInfo
    {
        public GameObject projectilePrefab, owner, target;
        public Vector3 position;
        public Quaternion rotation;
        public float damage, force;
        public bool crit, useFuseOverride, useSpeedOverride;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public DamageType? damageTypeOverride;
    }

    public class ProjectileManager
    {
        public static readonly ProjectileManager instance = new ProjectileManager();

        public void FireProjectile(FireProjectileInfo fireProjectileInfo)
        {
            GameObject projectile = Object.Instantiate(fireProjectileInfo.projectilePrefab, fireProjectileInfo.position, fireProjectileInfo.rotation);
            projectile.GetComponent<ProjectileController>().owner = fireProjectileInfo.owner;
            ProjectileDamage damage = projectile.GetComponent<ProjectileDamage>();
            damage.damage = fireProjectileInfo.damage;
            damage.crit = fireProjectileInfo.crit;
            damage.force = fireProjectileInfo.force;
            damage.damageColorIndex = fireProjectileInfo.damageColorIndex;
            if (fireProjectileInfo.damageTypeOverride.HasValue)
                damage.damageType = fireProjectileInfo.damageTypeOverride.Value;
            string owner = fireProjectileInfo.owner ? fireProjectileInfo.owner.name : "nobody";
            Console.WriteLine(Invariant($"{owner} fires {projectile.name}: damage {damage.damage:0.##}{(damage.crit ? " crit" : "")}, {damage.damageType}, from {Util.Text(fireProjectileInfo.position)} along {Util.Text(projectile.transform.forward)}"));
        }
    }

    public class ProjectileDamage : MonoBehaviour
    {
        public float damage, force;
        public bool crit;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
    }

    public class ProjectileController : MonoBehaviour
    {
        public GameObject ghostPrefab, owner;
        public Collider[] myColliders = new Collider[0];

        void Awake()
        {
            myColliders = GetComponents<Collider>();
        }

        void Start()
        {
            IgnoreCollisionsWithOwner(true);
        }

        public void IgnoreCollisionsWithOwner(bool shouldIgnore) => On.RoR2.Projectile.ProjectileController.Call(this, shouldIgnore);

        internal void IgnoreOwnerHurtBoxes(bool shouldIgnore)
        {
            if (!owner)
                return;
            foreach (HurtBox hurtBox in owner.GetComponentsInChildren<HurtBox>(true))
                foreach (Collider collider in hurtBox.GetComponents<Collider>())
                    foreach (Collider mine in myColliders)
                        Physics.IgnoreCollision(collider, mine, shouldIgnore);
        }
    }

    public class ProjectileSimple : MonoBehaviour
    {
        public float lifetime = 5f;
        public float desiredForwardSpeed;
        float age;

        void FixedUpdate()
        {
            transform.position += transform.forward * (desiredForwardSpeed * Time.fixedDeltaTime);
            age += Time.fixedDeltaTime;
            if (age >= lifetime)
                Destroy(gameObject);
        }
    }

    public class ProjectileDirectionalTargetFinder : MonoBehaviour
    {
        public float lookRange, lookCone;
    }

    public class ProjectileSteerTowardTarget : MonoBehaviour
    {
        public float rotationSpeed;
    }

    public class ProjectileGhostController : MonoBehaviour
    {
    }

    public class ProjectileSingleTargetImpact : MonoBehaviour
    {
        public GameObject impactEffect;
        bool impacted;

        void FixedUpdate()
        {
            SphereCollider sphere = GetComponent<SphereCollider>();
            Collider touched = !impacted && sphere ? Physics.Touching(sphere, LayerIndex.projectile.intVal) : null;
            if (touched)
                OnProjectileImpact(new ProjectileImpactInfo { collider = touched, estimatedPointOfImpact = transform.position });
        }

        public void OnProjectileImpact(ProjectileImpactInfo impactInfo) => On.RoR2.Projectile.ProjectileSingleTargetImpact.Call(this, impactInfo);

        internal void Impact(ProjectileImpactInfo impactInfo)
        {
            impacted = true;
            HurtBox hurtBox = impactInfo.collider ? impactInfo.collider.GetComponent<HurtBox>() : null;
            ProjectileDamage damage = GetComponent<ProjectileDamage>();
            if (hurtBox && hurtBox.healthComponent)
                hurtBox.healthComponent.TakeDamage(new DamageInfo { damage = damage.damage, crit = damage.crit, damageType = damage.damageType, attacker = GetComponent<ProjectileController>().owner, position = impactInfo.estimatedPointOfImpact });
            if (impactEffect)
                Instantiate(impactEffect, impactInfo.estimatedPointOfImpact, Quaternion.identity);
            Destroy(gameObject);
        }
    }

    public class ProjectileOverlapAttack : MonoBehaviour
    {
        public GameObject impactEffect;
        HashSet<HurtBox> victims;

        void Awake()
        {
            victims = new HashSet<HurtBox>();
        }

        // Each enemy hurtbox inside a hit box is struck once.
        void FixedUpdate()
        {
            ProjectileDamage damage = GetComponent<ProjectileDamage>();
            GameObject owner = GetComponent<ProjectileController>().owner;
            TeamComponent ownerTeam = owner ? owner.GetComponent<TeamComponent>() : null;
            foreach (HitBox hitBox in GetComponent<HitBoxGroup>().hitBoxes)
                foreach (HurtBox hurtBox in Scene.Live<HurtBox>())
                {
                    Vector3 local = hitBox.transform.InverseTransformPoint(hurtBox.transform.position);
                    if (Math.Abs(local.x) > 0.5f || Math.Abs(local.y) > 0.5f || Math.Abs(local.z) > 0.5f)
                        continue;
                    HealthComponent health = hurtBox.healthComponent;
                    TeamComponent team = health ? health.GetComponent<TeamComponent>() : null;
                    if (!health || !health.alive || victims.Contains(hurtBox) || ownerTeam && team && ownerTeam.teamIndex == team.teamIndex)
                        continue;
                    victims.Add(hurtBox);
                    health.TakeDamage(new DamageInfo { damage = damage.damage, crit = damage.crit, damageType = damage.damageType, attacker = owner, position = hurtBox.transform.position });
                    if (impactEffect)
                        Instantiate(impactEffect, hurtBox.transform.position, Quaternion.identity);
                }
        }
    }
}

namespace RoR2.Audio
{
    public class LoopSoundDef : ScriptableObject
    {
        public string startSoundName;
    }
}

// The namespaces below are only named in src/'s using lines.
namespace RoR2.Orbs
{
    public class OrbManager
    {
    }
}

namespace RoR2.UI
{
    public class HUD
    {
    }
}

namespace RoR2.ExpansionManagement
{
    public class ExpansionDef : ScriptableObject
    {
    }
}

namespace RoR2.ContentManagement
{
    public class ContentPack
    {
    }
}

namespace EntityStates
{
    public enum InterruptPriority
    {
        Any,
        Skill,
        PrioritySkill,
        Vehicle
    }

    public struct SerializableEntityStateType
    {
        public Type stateType;

        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }

        internal EntityState Instantiate() => stateType == null ? null : (EntityState)Activator.CreateInstance(stateType);
    }

    public class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge, age;

        protected GameObject gameObject => outer.gameObject;
        protected Transform transform => outer.transform;
        protected bool isAuthority => true;
        protected CharacterBody characterBody => GetComponent<CharacterBody>();
        protected CharacterMotor characterMotor => GetComponent<CharacterMotor>();
        protected CharacterDirection characterDirection => GetComponent<CharacterDirection>();
        protected InputBankTest inputBank => GetComponent<InputBankTest>();
        protected HealthComponent healthComponent => GetComponent<HealthComponent>();
        protected SkillLocator skillLocator => GetComponent<SkillLocator>();
        protected CameraTargetParams cameraTargetParams => GetComponent<CameraTargetParams>();
        protected ModelLocator modelLocator => GetComponent<ModelLocator>();
        protected bool isGrounded => characterMotor && characterMotor.isGrounded;

        protected T GetComponent<T>() => outer.GetComponent<T>();
        protected static void Destroy(Object obj) => Object.Destroy(obj);

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate()
        {
            fixedAge += Time.fixedDeltaTime;
        }

        public virtual void Update()
        {
            age += Time.deltaTime;
        }

        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;

        protected Animator GetModelAnimator() => modelLocator && modelLocator.modelTransform ? modelLocator.modelTransform.GetComponent<Animator>() : null;

        protected Transform FindModelChild(string childName)
        {
            ChildLocator childLocator = modelLocator && modelLocator.modelTransform ? modelLocator.modelTransform.GetComponent<ChildLocator>() : null;
            return childLocator ? childLocator.FindChild(childName) : null;
        }

        // Animation is not run.
        protected void PlayAnimation(string layerName, string animationStateName)
        {
        }

        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
        }
    }

    public class BaseState : EntityState
    {
        protected float attackSpeedStat = 1f, damageStat, critStat, moveSpeedStat;

        public override void OnEnter()
        {
            base.OnEnter();
            CharacterBody body = characterBody;
            if (body)
            {
                attackSpeedStat = body.attackSpeed;
                damageStat = body.damage;
                critStat = body.crit;
                moveSpeedStat = body.moveSpeed;
            }
        }

        protected Ray GetAimRay() => inputBank ? new Ray(inputBank.aimOrigin, inputBank.aimDirection) : new Ray(transform.position, transform.forward);

        protected void StartAimMode(float duration = 2f, bool snap = false)
        {
            if (characterDirection && inputBank)
                characterDirection.forward = inputBank.aimDirection;
        }

        protected bool RollCrit() => characterBody && Util.CheckRoll(critStat, characterBody.master);

        protected void SmallHop(CharacterMotor characterMotor, float verticalSpeed)
        {
            if (!characterMotor)
                return;
            characterMotor.Motor.ForceUnground();
            characterMotor.velocity = new Vector3(characterMotor.velocity.x, Math.Max(characterMotor.velocity.y, verticalSpeed), characterMotor.velocity.z);
        }
    }

    public class BaseSkillState : BaseState
    {
    }

    public class Idle : EntityState
    {
    }

    public class GenericCharacterDeath : EntityState
    {
        public override void OnEnter()
        {
            base.OnEnter();
            Destroy(gameObject);
        }
    }

    public class GenericCharacterMain : BaseState
    {
        protected Animator modelAnimator;

        public override void OnEnter()
        {
            base.OnEnter();
            modelAnimator = GetModelAnimator();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (isAuthority && skillLocator && inputBank)
            {
                Execute(skillLocator.primary, inputBank.skill1);
                Execute(skillLocator.secondary, inputBank.skill2);
                Execute(skillLocator.utility, inputBank.skill3);
                Execute(skillLocator.special, inputBank.skill4);
            }
            HandleMovements();
            ProcessJump();
            UpdateAnimationParameters();
        }

        static void Execute(GenericSkill slot, InputBankTest.ButtonState button)
        {
            if (slot && slot.skillDef && button.down && (!slot.skillDef.mustKeyPress || button.justPressed))
                slot.ExecuteIfReady();
        }

        public virtual void HandleMovements()
        {
            if (characterMotor)
                characterMotor.moveDirection = inputBank.moveVector;
            if (characterDirection)
                characterDirection.moveVector = inputBank.moveVector;
        }

        public virtual void ProcessJump()
        {
            if (characterMotor && inputBank.jump.justPressed && characterMotor.isGrounded)
            {
                characterMotor.Motor.ForceUnground();
                characterMotor.velocity.y = characterBody.jumpPower;
            }
        }

        public virtual void UpdateAnimationParameters()
        {
        }
    }
}
