/*
 * Builds and registers a playable survivor when the plugin loads. Awake binds one config entry and
 * loads assets. It then clones the stock Commando body prefab and rewires it around an imported
 * model, registers entity states, the survivor definition, its skills and a master, and installs
 * hooks last. Every step after cloning reads or changes the static characterPrefab, so
 * CreatePrefab must run before RegisterCharacter and the skill setup methods. Each skill follows
 * one pattern: build a YuumiSkillDef, register it, add a fresh GenericSkill, give it a one-variant
 * SkillFamily by reflection, then append any alternative variant to that same family.
 */
using BepInEx;
using BepInEx.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using R2API;
using RoR2;
using R2API.Utils;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;
using EntityStates;
using KinematicCharacterController;

namespace Yuumi
{
    /// <summary>
    /// These hard dependencies make BepInEx load this plugin only after each listed R2API module,
    /// and stop it from loading if any module is absent.
    /// </summary>
    [BepInDependency("com.bepis.r2api.content_management", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.language", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.loadout", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.networking", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.prefab", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.sound", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.recalculatestats", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin("com.Garterio.Yuumi", "Yuumi", "1.0.1")]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    public class MainPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// These constants repeat the literal id, name and version given to BepInPlugin above, so
        /// changing one without the other leaves them out of step.
        /// </summary>
        public const string MODUID = "com.Garterio.Yuumi";
        public const string MODNAME = "Yuumi";
        public const string VERSION = "1.0.1";
        public const string SURVIVORNAME = "Yuumi";
        public const string SURVIVORNAMEKEY = "YUUMI";

        /// <summary>
        /// RGB components in the 0–1 range, shared by the body color in CreatePrefab and the
        /// survivor's primary color in RegisterCharacter.
        /// </summary>
        private static readonly Color characterColor = new Color(0.35294f, 0.42745f, 0.83922f);

        /// <summary>
        /// Body prefab built by CreatePrefab. It is static and read by RegisterCharacter and by
        /// every skill setup method, so it must be filled before they run.
        /// </summary>
        public static GameObject characterPrefab;
        /// <summary>
        /// The order of calls matters. Assets come first because the model, portrait and icons load
        /// from Assets.MainAssetBundle. Entity states are registered before the survivor and skills
        /// that name them. RegisterCharacter needs the finished characterPrefab, and hooks are
        /// installed only after all content exists.
        /// </summary>
        private void Awake()
        {
            // Binds a boolean under section "Give Items To Attached Players", key "Enable",
            // defaulting to false. The entry is read or created in the plugin's config file before
            // any content is built.
            giveItemsToPlayers = Config.Bind<bool>(new ConfigDefinition("Give Items To Attached Players", "Enable"), false, new ConfigDescription("This mechanic can be easily exploitable, so it's disabled by default."));
            Assets.PopulateAssets();
            Prefabs.CreatePrefabs();
            CreatePrefab();
            RegisterStates();
            RegisterCharacter();
            Hook.Hooks();
        }
        /// <summary>
        /// Public and static, so other code can read the setting without a reference to the plugin
        /// instance.
        /// </summary>
        public static ConfigEntry<bool> giveItemsToPlayers;

        /// <summary>
        /// Turns a clone of the Commando body into the custom body. It removes the Commando
        /// visuals, rebuilds the model hierarchy, sets stats, physics, hurtboxes, skins and state
        /// machines, then registers the prefab.
        /// </summary>
        internal static void CreatePrefab()
        {
            // WaitForCompletion blocks until the Addressables load finishes, so the Commando
            // prefab can be used on the next line.
            var commandoBody = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/CommandoBody.prefab").WaitForCompletion();
            // The third argument registers the clone for networking under the name YuumiBody,
            // giving it its own network identity apart from the Commando prefab.
            characterPrefab = PrefabAPI.InstantiateClone(commandoBody, "YuumiBody", true);
            // With localPlayerAuthority set, the owning client has authority over this object
            // under UNet's rules.
            characterPrefab.GetComponent<NetworkIdentity>().localPlayerAuthority = true;

            characterPrefab.AddComponent<AttachBehaviour>();
            // The Commando model, camera pivot and aim origin are removed. Destroy is deferred to
            // the end of the frame, and replacements named ModelBase and AimOrigin are built right
            // below.
            UnityEngine.Object.Destroy(characterPrefab.transform.Find("ModelBase").gameObject);
            UnityEngine.Object.Destroy(characterPrefab.transform.Find("CameraPivot").gameObject);
            UnityEngine.Object.Destroy(characterPrefab.transform.Find("AimOrigin").gameObject);

            // The imported asset must carry an Animator, a ChildLocator with a child named
            // collider, and at least one SkinnedMeshRenderer, because the code below reads all
            // three from it.
            GameObject model = Assets.MainAssetBundle.LoadAsset<GameObject>("yuumi");

            GameObject modelBase = new GameObject("ModelBase");
            modelBase.transform.parent = characterPrefab.transform;
            // Lowers the model 0.7 units below the body root.
            modelBase.transform.localPosition = new Vector3(0f, -0.7f, 0f);
            modelBase.transform.localRotation = Quaternion.identity;
            modelBase.transform.localScale = new Vector3(1f, 1f, 1f);

            GameObject aimOrigin = new GameObject("AimOrigin");
            aimOrigin.transform.parent = modelBase.transform;
            // With unit scale and identity rotation on both parents, the aim origin ends at -0.7 +
            // 1 = 0.3 units above the body root.
            aimOrigin.transform.localPosition = new Vector3(0f, 1f, 0f);
            aimOrigin.transform.localRotation = Quaternion.identity;
            aimOrigin.transform.localScale = Vector3.one;

            Transform modelTransform = model.transform;
            // The loaded asset is reparented under ModelBase and zeroed, so its pivot sits exactly
            // at the ModelBase offset.
            modelTransform.parent = modelBase.transform;
            modelTransform.localPosition = Vector3.zero;
            modelTransform.localScale = new Vector3(1f, 1f, 1f);
            modelTransform.localRotation = Quaternion.identity;


            CharacterDirection characterDirection = characterPrefab.GetComponent<CharacterDirection>();
            characterDirection.moveVector = Vector3.zero;
            // Facing is applied by rotating ModelBase, not the root. Rotation is not taken from
            // animation root motion, because driveFromRootRotation is false.
            characterDirection.targetTransform = modelBase.transform;
            characterDirection.overrideAnimatorForwardTransform = null;
            characterDirection.rootMotionAccumulator = null;
            characterDirection.modelAnimator = model.GetComponentInChildren<Animator>();
            characterDirection.driveFromRootRotation = false;
            characterDirection.turnSpeed = 720f;

            // Base values apply at level one, and each level field is the amount added as the body
            // levels up. Movement speed, jump power, attack speed, crit and armor do not grow with
            // level.
            CharacterBody bodyComponent = characterPrefab.GetComponent<CharacterBody>();
            bodyComponent.name = "YuumiBody";
            bodyComponent.baseNameToken = "YUUMI_NAME";
            bodyComponent.subtitleNameToken = "YUUMI_SUBTITLE";
            // These flags make the body immune to executes and ignore fall damage. This is the
            // immunity that the passive skill's text describes.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes | CharacterBody.BodyFlags.IgnoreFallDamage;
            // Root motion is off with zero root speed, so movement comes only from the motor, not
            // from animation.
            bodyComponent.rootMotionInMainState = false;
            bodyComponent.mainRootSpeed = 0;
            bodyComponent.baseMaxHealth = 100f;
            bodyComponent.levelMaxHealth = 35f;
            bodyComponent.baseRegen = 1.0f;
            bodyComponent.levelRegen = 0.33f;
            bodyComponent.baseMaxShield = 0f;
            bodyComponent.levelMaxShield = 0f;
            bodyComponent.baseMoveSpeed = 7f;
            bodyComponent.levelMoveSpeed = 0f;
            bodyComponent.baseAcceleration = 110f;
            bodyComponent.baseJumpPower = 15f;
            bodyComponent.levelJumpPower = 0f;
            bodyComponent.baseDamage = 12f;
            bodyComponent.levelDamage = 2.4f;
            bodyComponent.baseAttackSpeed = 1f;
            bodyComponent.levelAttackSpeed = 0f;
            bodyComponent.baseCrit = 1f;
            bodyComponent.levelCrit = 0f;
            bodyComponent.baseArmor = 0f;
            bodyComponent.levelArmor = 0f;
            bodyComponent.baseJumpCount = 1;
            // Sprinting multiplies move speed: 7 × 1.45 = 10.15.
            bodyComponent.sprintingSpeedMultiplier = 1.45f;
            bodyComponent.wasLucky = false;
            bodyComponent.hideCrosshair = false;
            // Points aim at the AimOrigin built above, replacing the Commando aim origin that was
            // destroyed.
            bodyComponent.aimOriginTransform = aimOrigin.transform;
            bodyComponent.hullClassification = HullClassification.Human;
            // The portrait is loaded as a Sprite from the bundle, and only its underlying texture
            // is stored.
            bodyComponent.portraitIcon = Assets.MainAssetBundle.LoadAsset<Sprite>("portrait").texture;
            bodyComponent.isChampion = false;
            bodyComponent.currentVehicle = null;
            // Index 0 selects the first entry of the skin controller's array below, which is the
            // default skin.
            bodyComponent.skinIndex = 0u;
            bodyComponent.bodyColor = characterColor;

            CharacterMotor characterMotor = characterPrefab.GetComponent<CharacterMotor>();
            characterMotor.walkSpeedPenaltyCoefficient = 1f;
            characterMotor.characterDirection = characterDirection;
            characterMotor.muteWalkMotion = false;
            characterMotor.mass = 160f;
            characterMotor.airControl = 0.25f;
            characterMotor.disableAirControlUntilCollision = false;
            characterMotor.generateParametersOnAwake = true;

            InputBankTest inputBankTest = characterPrefab.GetComponent<InputBankTest>();
            inputBankTest.moveVector = Vector3.zero;

            CameraTargetParams cameraTargetParams = characterPrefab.GetComponent<CameraTargetParams>();
            // Camera parameters are copied from the Commando prefab, so the camera frames this
            // body the same way.
            cameraTargetParams.cameraParams = commandoBody.GetComponent<CameraTargetParams>().cameraParams;
            cameraTargetParams.cameraPivotTransform = null;
            cameraTargetParams.recoil = Vector2.zero;
            cameraTargetParams.dontRaycastToPivot = false;


            ModelLocator modelLocator = characterPrefab.GetComponent<ModelLocator>();
            // Points the locator at the new model and ModelBase, so nothing still refers to the
            // destroyed Commando objects.
            modelLocator.modelTransform = modelTransform;
            modelLocator.modelBaseTransform = modelBase.transform;
            modelLocator.dontReleaseModelOnDeath = false;
            modelLocator.autoUpdateModelTransform = true;
            modelLocator.dontDetatchFromParent = false;
            modelLocator.noCorpse = false;
            modelLocator.normalizeToFloor = false;
            modelLocator.preserveModel = false;

            // Taken from the imported model; it is used below to find the collision capsule by the
            // name collider.
            ChildLocator childLocator = model.GetComponent<ChildLocator>();

            CharacterModel characterModel = model.AddComponent<CharacterModel>();
            SkinnedMeshRenderer[] meshes = model.GetComponentsInChildren<SkinnedMeshRenderer>();
            List<CharacterModel.RendererInfo> rendererInfoList = new List<CharacterModel.RendererInfo>();
            // Creates one RendererInfo for each SkinnedMeshRenderer, in the order
            // GetComponentsInChildren returns them. Each entry gets a fresh material built from
            // that renderer's current main texture.
            for (int i = 0; i < meshes.Length; i++)
            {
                rendererInfoList.Add(new CharacterModel.RendererInfo
                {
                    renderer = meshes[i],
                    defaultMaterial = Utils.InstantiateMaterial(meshes[i].material.mainTexture),
                    defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                    ignoreOverlays = false,
                });
            }
            // This single array is shared by the CharacterModel and by all seven skin definitions
            // below.
            CharacterModel.RendererInfo[] rendererInfos = rendererInfoList.ToArray();
            characterModel.body = bodyComponent;
            characterModel.baseRendererInfos = rendererInfos;
            characterModel.autoPopulateLightInfos = true;
            characterModel.invisibilityCount = 0;
            characterModel.temporaryOverlays = new List<TemporaryOverlay>();

            // The field is set by name through reflection. meshes[0] requires the model to contain
            // at least one SkinnedMeshRenderer; with none, the index throws.
            Reflection.SetFieldValue<SkinnedMeshRenderer>(characterModel, "mainSkinnedMeshRenderer", meshes[0]);

            //skin controller
            GameObject modelObject = modelTransform.gameObject;
            CharacterModel newModel = modelObject.GetComponent<CharacterModel>();
            ModelSkinController skinController = modelObject.AddComponent<ModelSkinController>();
            ChildLocator newModelChildLocator = modelObject.GetComponent<ChildLocator>();

            // Display names for the seven skins. Each token is passed to a matching skin
            // definition below.
            LanguageAPI.Add("YUUMIBODY_DEFAULT_SKIN_NAME", "Default");
            LanguageAPI.Add("YUUMIBODY_SKIN01_NAME", "Battle Principal");
            LanguageAPI.Add("YUUMIBODY_SKIN02_NAME", "Heartseeker");
            LanguageAPI.Add("YUUMIBODY_SKIN03_NAME", "Yuubee");
            LanguageAPI.Add("YUUMIBODY_SKIN04_NAME", "Bewitching");
            LanguageAPI.Add("YUUMIBODY_SKIN05_NAME", "EDG");
            LanguageAPI.Add("YUUMIBODY_SKIN06_NAME", "Shiba");
            // Array order defines skin indices, with the default at index 0 to match skinIndex
            // above. Each later entry pairs its name token with an asset key, and all of them
            // reuse the same meshes and renderer infos.
            skinController.skins = new SkinDef[]
            {
            LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(meshes, modelObject, "YUUMIBODY_DEFAULT_SKIN_NAME", "base", rendererInfos)),
            LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(meshes, modelObject, "YUUMIBODY_SKIN01_NAME", "skin01", rendererInfos)),
            LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(meshes, modelObject, "YUUMIBODY_SKIN02_NAME", "skin02", rendererInfos)),
            LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(meshes, modelObject, "YUUMIBODY_SKIN03_NAME", "skin03", rendererInfos)),
            LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(meshes, modelObject, "YUUMIBODY_SKIN04_NAME", "skin04", rendererInfos)),
            LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(meshes, modelObject, "YUUMIBODY_SKIN05_NAME", "skin05", rendererInfos)),
            LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(meshes, modelObject, "YUUMIBODY_SKIN06_NAME", "skin06", rendererInfos)),
            };

            HealthComponent healthComponent = characterPrefab.GetComponent<HealthComponent>();
            // The body starts at its base maximum of 100 health, with no shield, barrier or
            // magnetic charge.
            healthComponent.health = bodyComponent.baseMaxHealth;
            healthComponent.shield = 0f;
            healthComponent.barrier = 0f;
            healthComponent.magnetiCharge = 0f;
            healthComponent.body = null;
            healthComponent.dontShowHealthbar = false;
            healthComponent.globalDeathEventChanceCoefficient = 1;

            Interactor interactor = characterPrefab.GetComponent<Interactor>();
            // Objects farther than 3 units cannot be interacted with.
            interactor.maxInteractionDistance = 3f;

            InteractionDriver interactionDriver = characterPrefab.GetComponent<InteractionDriver>();
            interactionDriver.highlightInteractor = true;

            SfxLocator sfxLocator = characterPrefab.GetComponent<SfxLocator>();
            // Only the death and fall-damage events get sound event names; every other slot is
            // cleared to an empty string.
            sfxLocator.deathSound = "Play_ui_player_death";
            sfxLocator.barkSound = "";
            sfxLocator.openSound = "";
            sfxLocator.landingSound = "";
            sfxLocator.fallDamageSound = "Play_char_land_fall_damage";
            sfxLocator.aliveLoopStart = "";
            sfxLocator.aliveLoopStop = "";

            // The rigidbody is kinematic and ignores gravity, so Unity physics does not move it;
            // KinematicCharacterMotor positions the body instead.
            Rigidbody rigidbody = characterPrefab.GetComponent<Rigidbody>();
            rigidbody.mass = 100f;
            rigidbody.drag = 0f;
            rigidbody.angularDrag = 0f;
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            rigidbody.constraints = RigidbodyConstraints.None;

            // FindChild must find a child registered as collider on the model's ChildLocator, or
            // the GetComponent call on its result fails.
            CapsuleCollider mainCapsule = childLocator.FindChild("collider").GetComponent<CapsuleCollider>();
            mainCapsule.isTrigger = false;
            mainCapsule.material = null;

            // Wires the motor to the CharacterMotor, capsule and rigidbody configured above,
            // replacing references into the old Commando hierarchy.
            KinematicCharacterController.KinematicCharacterMotor kinematicCharacterMotor = characterPrefab.GetComponent<KinematicCharacterController.KinematicCharacterMotor>();
            kinematicCharacterMotor.CharacterController = characterMotor;
            kinematicCharacterMotor.Capsule = mainCapsule;
            kinematicCharacterMotor.Rigidbody = rigidbody;
            kinematicCharacterMotor.DetectDiscreteCollisions = false;
            kinematicCharacterMotor.GroundDetectionExtraDistance = 0f;
            kinematicCharacterMotor.MaxStepHeight = 0.2f;
            kinematicCharacterMotor.MinRequiredStepDepth = 0.1f;
            // Ground sloped up to 55 degrees counts as stable footing.
            kinematicCharacterMotor.MaxStableSlopeAngle = 55f;
            kinematicCharacterMotor.MaxStableDistanceFromLedge = 0.5f;
            kinematicCharacterMotor.PreventSnappingOnLedges = false;
            kinematicCharacterMotor.MaxStableDenivelationAngle = 55f;
            kinematicCharacterMotor.RigidbodyInteractionType = RigidbodyInteractionType.None;
            kinematicCharacterMotor.PreserveAttachedRigidbodyMomentum = true;
            kinematicCharacterMotor.HasPlanarConstraint = false;
            kinematicCharacterMotor.PlanarConstraintAxis = Vector3.up;
            kinematicCharacterMotor.StepHandling = StepHandlingMethod.None;
            kinematicCharacterMotor.LedgeHandling = true;
            kinematicCharacterMotor.InteractiveRigidbodyHandling = true;
            kinematicCharacterMotor.SafeMovement = false;

            // Builds a hurtbox group with exactly one member on the collider object. That box is
            // placed on the precise entity layer and points at this body's HealthComponent.
            HurtBoxGroup hurtBoxGroup = model.AddComponent<HurtBoxGroup>();
            HurtBox mainHurtbox = mainCapsule.gameObject.AddComponent<HurtBox>();
            mainHurtbox.gameObject.layer = LayerIndex.entityPrecise.intVal;
            mainHurtbox.healthComponent = healthComponent;
            mainHurtbox.isBullseye = true;
            mainHurtbox.damageModifier = HurtBox.DamageModifier.Normal;
            mainHurtbox.hurtBoxGroup = hurtBoxGroup;
            mainHurtbox.indexInGroup = 0;
            hurtBoxGroup.hurtBoxes = new HurtBox[]{mainHurtbox};
            hurtBoxGroup.mainHurtBox = mainHurtbox;
            // bullseyeCount of 1 matches the single box flagged isBullseye, and indexInGroup 0
            // matches its position in hurtBoxes.
            hurtBoxGroup.bullseyeCount = 1;

            // Limits aim-driven posing to pitch between -50 and 55 and yaw within ±44. Past the
            // giveup ranges, the pose stops following aim after the giveup duration.
            AimAnimator aimAnimator = model.AddComponent<AimAnimator>();
            aimAnimator.inputBank = inputBankTest;
            aimAnimator.directionComponent = characterDirection;
            aimAnimator.pitchRangeMax = 55f;
            aimAnimator.pitchRangeMin = -50f;
            aimAnimator.yawRangeMin = -44;
            aimAnimator.yawRangeMax = 44;
            aimAnimator.pitchGiveupRange = 30f;
            aimAnimator.yawGiveupRange = 10f;
            aimAnimator.giveupDuration = 8f;

            // Main State
            EntityStateMachine mainStateMachine = bodyComponent.GetComponent<EntityStateMachine>();
            // GetComponent returns the first EntityStateMachine on the body, which is one
            // inherited from the Commando clone. These lookups run before the Attach machine is
            // added, so they can never pick it.
            mainStateMachine.mainStateType = new SerializableEntityStateType(typeof(CharacterMain));

            CharacterDeathBehavior characterDeathBehavior = characterPrefab.GetComponent<CharacterDeathBehavior>();
            // Death is handled by that same first state machine, which enters
            // GenericCharacterDeath.
            characterDeathBehavior.deathStateMachine = characterPrefab.GetComponent<EntityStateMachine>();
            characterDeathBehavior.deathState = new SerializableEntityStateType(typeof(EntityStates.GenericCharacterDeath));


            // Attach State
            EntityStateMachine attachStateMachine = characterPrefab.AddComponent<EntityStateMachine>();
            attachStateMachine.customName = "Attach";
            attachStateMachine.initialStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));
            attachStateMachine.mainStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));

            //add state machine to body
            NetworkStateMachine networkStateMachine = bodyComponent.GetComponent<NetworkStateMachine>();
            // The NetworkStateMachine list is copied, extended and written back as a new array, so
            // the Attach machine's state is synced over the network like the inherited ones.
            List<EntityStateMachine> stateMachines = networkStateMachine.stateMachines.ToList();
            stateMachines.Add(attachStateMachine);
            networkStateMachine.stateMachines = stateMachines.ToArray();
            
            // The body is registered only after every component above has been configured.
            ContentAddition.AddBody(characterPrefab);
        }

        /// <summary>
        /// Adds the survivor's text tokens and SurvivorDef, builds its skills, and clones a master
        /// that spawns this body. It reads characterPrefab, so CreatePrefab must have run first.
        /// </summary>
        private void RegisterCharacter()
        {
            // The description is four repeats of the same styled marker, separated by the platform
            // newline.
            string classicTips = "<style=cSub>\r\n\r\n< ! > " + Environment.NewLine + "<style=cSub>\r\n\r\n< ! > " + Environment.NewLine + "<style=cSub>\r\n\r\n< ! > " + Environment.NewLine + "<style=cSub>\r\n\r\n< ! > ";
            string outro = "..and so she left, still looking for her master.";
            string outroFailure = "..and so she vanished, off to wait for another gray screen.";

            LanguageAPI.Add("YUUMI_NAME", "Yuumi");
            LanguageAPI.Add("YUUMI_DESCRIPTION", classicTips);
            LanguageAPI.Add("YUUMI_SUBTITLE", "");
            LanguageAPI.Add("YUUMI_OUTRO", outro);
            LanguageAPI.Add("YUUMI_FAIL", outroFailure);

            // The survivor uses this file's tokens and color, has no unlockable, and uses
            // characterPrefab as its body.
            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "YUUMI_NAME";
            survivorDef.unlockableDef = null;
            survivorDef.descriptionToken = "YUUMI_DESCRIPTION";
            survivorDef.primaryColor = characterColor;
            survivorDef.bodyPrefab = characterPrefab;
            // The lobby display model is built from the body's ModelBase, which is reached through
            // the ModelLocator set in CreatePrefab.
            survivorDef.displayPrefab = Utils.NewDisplayModel(characterPrefab.GetComponent<ModelLocator>().modelBaseTransform.gameObject, "YuumiDisplay");
            survivorDef.outroFlavorToken = "YUUMI_OUTRO";
            // Sets where the survivor is placed among the others on the selection screen.
            survivorDef.desiredSortPosition = 16f;
            survivorDef.mainEndingEscapeFailureFlavorToken = "YUUMI_FAIL";
            ContentAddition.AddSurvivorDef(survivorDef);
            // Skills are set up here, after the survivor is registered. They replace the
            // GenericSkills that characterPrefab inherited from the clone.
            SkillSetup();

            // Clones the Commando monster master under the name YuumiMaster, registers it, then
            // points it at this body so the master spawns YuumiBody.
            GameObject commandoMaster = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/CommandoMonsterMaster.prefab").WaitForCompletion();
            GameObject masterPrefab = PrefabAPI.InstantiateClone(commandoMaster, "YuumiMaster", true);
            ContentAddition.AddMaster(masterPrefab);
            CharacterMaster characterMaster = masterPrefab.GetComponent<CharacterMaster>();
            characterMaster.bodyPrefab = characterPrefab;
        }

        /// <summary>
        /// Each entity state type that a SerializableEntityStateType may name must be registered
        /// with the content system. Every flag reported through wasAdded is overwritten without
        /// being read.
        /// </summary>
        private void RegisterStates()
        {
            bool wasAdded;
            ContentAddition.AddEntityState<Primary>(out wasAdded);
            ContentAddition.AddEntityState<Secondary>(out wasAdded);
            ContentAddition.AddEntityState<SecondaryBuff>(out wasAdded);
            ContentAddition.AddEntityState<SecondaryAlt>(out wasAdded);
            ContentAddition.AddEntityState<Utility>(out wasAdded);
            ContentAddition.AddEntityState<UtilityDash>(out wasAdded);
            ContentAddition.AddEntityState<UtilityEnd>(out wasAdded);
            ContentAddition.AddEntityState<DashTowardsBody>(out wasAdded);
            ContentAddition.AddEntityState<Special>(out wasAdded);
            ContentAddition.AddEntityState<SpecialAlt>(out wasAdded);
            ContentAddition.AddEntityState<CharacterMain>(out wasAdded);
            ContentAddition.AddEntityState<AttachState>(out wasAdded);
            ContentAddition.AddEntityState<Cancel>(out wasAdded);
        }

        /// <summary>
        /// Removes all inherited skills, then builds the passive and the four slots in a fixed
        /// order.
        /// </summary>
        private void SkillSetup()
        {
            foreach (GenericSkill obj in characterPrefab.GetComponentsInChildren<GenericSkill>())
            {
                // DestroyImmediate removes the Commando skills at once rather than at the end of
                // the frame. The slots built next then hold only the components added here.
                UnityEngine.Object.DestroyImmediate(obj);
            }
            PassiveSetup();
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        /// <summary>
        /// Fills the SkillLocator's passive slot with a name, description and icon; it has no
        /// activation state.
        /// </summary>
        private void PassiveSetup()
        {
            SkillLocator skillLocator = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("YUUMI_PASSIVE_NAME", "Book of Thresholds");
            LanguageAPI.Add("YUUMI_PASSIVE_DESCRIPTION", "Book protects Yuumi from high heights, granting her <style=cIsUtility>immunity</style> to fall damage.");
            skillLocator.passiveSkill.enabled = true;
            skillLocator.passiveSkill.skillNameToken = "YUUMI_PASSIVE_NAME";
            skillLocator.passiveSkill.skillDescriptionToken = "YUUMI_PASSIVE_DESCRIPTION";
            skillLocator.passiveSkill.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumiw2");
        }

        /// <summary>
        /// Builds the primary slot with one variant. It also builds a second primary skill that is
        /// stored on AttachBehaviour instead of going into a family.
        /// </summary>
        private void PrimarySetup()
        {
            SkillLocator skillLocator = characterPrefab.GetComponent<SkillLocator>();
            //first skilldef
            LanguageAPI.Add("YUUMI_M1", "Zooming Projectile");
            LanguageAPI.Add("YUUMI_M1_DESCRIPTION", "Yuumi fires a quick missile for <style=cIsDamage>150% damage</style>.");
            YuumiSkillDef primary = ScriptableObject.CreateInstance<YuumiSkillDef>();
            primary.skillName = "YUUMI_M1";
            primary.skillNameToken = "YUUMI_M1";
            primary.skillDescriptionToken = "YUUMI_M1_DESCRIPTION";
            primary.activationState = new SerializableEntityStateType(typeof(Primary));
            // The skill runs on the state machine named Weapon, separate from the Slide and Attach
            // machines.
            primary.activationStateMachineName = "Weapon";
            // With required stock and stock to consume both 0, firing neither waits for nor spends
            // any charges.
            primary.baseMaxStock = 0;
            primary.baseRechargeInterval = 0;
            primary.beginSkillCooldownOnSkillEnd = true;
            primary.canceledFromSprinting = false;
            primary.fullRestockOnAssign = true;
            primary.interruptPriority = EntityStates.InterruptPriority.Any;
            primary.isCombatSkill = true;
            primary.mustKeyPress = false;
            primary.cancelSprintingOnActivation = true;
            primary.rechargeStock = 0;
            primary.requiredStock = 0;
            primary.stockToConsume = 0;
            primary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumiq");
            ContentAddition.AddSkillDef(primary);
            // A new GenericSkill becomes the primary slot, since SkillSetup destroyed the
            // inherited one.
            skillLocator.primary = characterPrefab.AddComponent<GenericSkill>();
            //apparently this is necessary
            RoR2.Skills.SkillFamily skillFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            skillFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            // The family is set by field name through reflection, then read back through the
            // public skillFamily property so the variant is written into the same object.
            Reflection.SetFieldValue<RoR2.Skills.SkillFamily>(skillLocator.primary, "_skillFamily", skillFamily);
            RoR2.Skills.SkillFamily assignedFamily = skillLocator.primary.skillFamily;
            assignedFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = primary,
                viewableNode = new ViewablesCatalog.Node(primary.skillNameToken, false, null)
            };
            // The family is registered only after its single variant has been filled in.
            ContentAddition.AddSkillFamily(assignedFamily);

            //M1 Alt
            LanguageAPI.Add("YUUMI_M1ALT", "Prowling Projectile");
            LanguageAPI.Add("YUUMI_M1ALT_DESCRIPTION", "Yuumi fires an errant a quick missile for <style=cIsDamage>600% damage</style>.");
            // The second primary skill goes into AttachBehaviour's static primaryOverride and is
            // registered as a skill def, but it is never added to a family here.
            AttachBehaviour.primaryOverride = ScriptableObject.CreateInstance<YuumiSkillDef>();
            AttachBehaviour.primaryOverride.skillName = "YUUMI_M1ALT";
            AttachBehaviour.primaryOverride.skillNameToken = "YUUMI_M1ALT";
            AttachBehaviour.primaryOverride.skillDescriptionToken = "YUUMI_M1ALT_DESCRIPTION";
            AttachBehaviour.primaryOverride.activationState = new SerializableEntityStateType(typeof(Primary));
            AttachBehaviour.primaryOverride.activationStateMachineName = "Weapon";
            // It holds one charge, consumes that charge on each use and recharges it in 3 seconds.
            // Its cooldown runs from activation, not from the end of the skill.
            AttachBehaviour.primaryOverride.baseMaxStock = 1;
            AttachBehaviour.primaryOverride.baseRechargeInterval = 3f;
            AttachBehaviour.primaryOverride.beginSkillCooldownOnSkillEnd = false;
            AttachBehaviour.primaryOverride.canceledFromSprinting = false;
            AttachBehaviour.primaryOverride.fullRestockOnAssign = true;
            AttachBehaviour.primaryOverride.interruptPriority = EntityStates.InterruptPriority.Any;
            AttachBehaviour.primaryOverride.isCombatSkill = true;
            AttachBehaviour.primaryOverride.mustKeyPress = false;
            AttachBehaviour.primaryOverride.cancelSprintingOnActivation = true;
            AttachBehaviour.primaryOverride.rechargeStock = 1;
            AttachBehaviour.primaryOverride.requiredStock = 1;
            AttachBehaviour.primaryOverride.stockToConsume = 1;
            AttachBehaviour.primaryOverride.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumiq2");
            ContentAddition.AddSkillDef(AttachBehaviour.primaryOverride);
        }

        /// <summary>
        /// Builds the secondary family with two variants, Secondary and SecondaryAlt, both on the
        /// Slide state machine.
        /// </summary>
        private void SecondarySetup()
        {
            SkillLocator skillLocator = characterPrefab.GetComponent<SkillLocator>();
            //defensive skilldef
            LanguageAPI.Add("YUUMI_M2", "Zoomies");
            LanguageAPI.Add("YUUMI_M2_DESCRIPTION", "Yuumi grants a temporary <style=cIsDamage>barrier</style> of <style=cIsHealth>20% health</style>, <style=cIsDamage>35% attack speed</style> and <style=cIsDamage>40% movement speed</style>. While attached, the buffs are granted to the ally instead.");
            YuumiSkillDef secondary = ScriptableObject.CreateInstance<YuumiSkillDef>();
            secondary.activationState = new SerializableEntityStateType(typeof(Secondary));
            // Because Slide is a different machine from Weapon, this skill can run while the
            // primary is still active.
            secondary.activationStateMachineName = "Slide";
            secondary.baseMaxStock = 1;
            secondary.baseRechargeInterval = 5f;
            // The 5-second recharge starts only when the skill ends. For example, if the state
            // lasts 1 second, the next use is ready 6 seconds after the press.
            secondary.beginSkillCooldownOnSkillEnd = true;
            secondary.canceledFromSprinting = false;
            secondary.fullRestockOnAssign = false;
            secondary.interruptPriority = EntityStates.InterruptPriority.Any;
            secondary.isCombatSkill = false;
            // Holding the key does not re-trigger the skill; each use needs a fresh press.
            secondary.mustKeyPress = true;
            secondary.cancelSprintingOnActivation = false;
            secondary.rechargeStock = 1;
            secondary.requiredStock = 1;
            secondary.stockToConsume = 1;
            secondary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumip");
            secondary.skillDescriptionToken = "YUUMI_M2_DESCRIPTION";
            secondary.skillName = "YUUMI_M2";
            secondary.skillNameToken = "YUUMI_M2";
            ContentAddition.AddSkillDef(secondary);
            skillLocator.secondary = characterPrefab.AddComponent<GenericSkill>();
            //apparently this is necessary
            RoR2.Skills.SkillFamily skillFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            skillFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            Reflection.SetFieldValue<RoR2.Skills.SkillFamily>(skillLocator.secondary, "_skillFamily", skillFamily);
            RoR2.Skills.SkillFamily assignedFamily = skillLocator.secondary.skillFamily;
            assignedFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = secondary,
                viewableNode = new ViewablesCatalog.Node(secondary.skillNameToken, false, null)
            };
            ContentAddition.AddSkillFamily(assignedFamily);


            //offensive skilldef
            LanguageAPI.Add("YUUMI_M2ALT", "Best Friend");
            LanguageAPI.Add("YUUMI_M2ALT_DESCRIPTION", "Yuumi <style=cIsHealing>heals</style> for <style=cIsHealth>20% health</style> and gains <style=cIsDamage>50% movement speed</style>. While attached, the buffs are granted to the ally instead.");
            secondary = ScriptableObject.CreateInstance<YuumiSkillDef>();
            secondary.activationState = new SerializableEntityStateType(typeof(SecondaryAlt));
            secondary.activationStateMachineName = "Slide";
            secondary.baseMaxStock = 1;
            secondary.baseRechargeInterval = 5f;
            secondary.beginSkillCooldownOnSkillEnd = true;
            secondary.canceledFromSprinting = false;
            secondary.fullRestockOnAssign = false;
            secondary.interruptPriority = EntityStates.InterruptPriority.Any;
            secondary.isCombatSkill = true;
            secondary.mustKeyPress = true;
            secondary.cancelSprintingOnActivation = false;
            secondary.rechargeStock = 1;
            secondary.requiredStock = 1;
            secondary.stockToConsume = 1;
            secondary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("Yuumi_Zoomies_old");
            secondary.skillDescriptionToken = "YUUMI_M2ALT_DESCRIPTION";
            secondary.skillName = "YUUMI_M2ALT";
            secondary.skillNameToken = "YUUMI_M2ALT";
            ContentAddition.AddSkillDef(secondary);
            // The family registered above grows from one slot to two, and index 1 holds the
            // alternative skill.
            Array.Resize<RoR2.Skills.SkillFamily.Variant>(ref assignedFamily.variants, assignedFamily.variants.Length + 1);
            assignedFamily.variants[assignedFamily.variants.Length - 1] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = secondary,
                unlockableDef = null,
                viewableNode = new ViewablesCatalog.Node(secondary.skillNameToken, false, null)
            };
        }

        /// <summary>
        /// Builds the utility slot with one variant that runs on the added Attach state machine.
        /// </summary>
        private void UtilitySetup()
        {
            SkillLocator skillLocator = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("YUUMI_UTIL", "You and Me!");
            LanguageAPI.Add("YUUMI_UTIL_DESCRIPTION", "Yuumi <style=cIsUtility>attaches</style> to the targetted ally, granting her items while attached to <style=cIsDamage>NPC's</style>. If there are no targetted allies, Yuumi dashes forward instead.");
            YuumiSkillDef utility = ScriptableObject.CreateInstance<YuumiSkillDef>();
            utility.activationState = new SerializableEntityStateType(typeof(Utility));
            utility.activationStateMachineName = "Attach";
            // One charge with a 5-second recharge that begins when the skill's state ends.
            utility.baseMaxStock = 1;
            utility.baseRechargeInterval = 5f;
            utility.beginSkillCooldownOnSkillEnd = true;
            utility.canceledFromSprinting = false;
            utility.fullRestockOnAssign = false;
            utility.interruptPriority = EntityStates.InterruptPriority.Any;
            utility.isCombatSkill = false;
            utility.mustKeyPress = true;
            utility.cancelSprintingOnActivation = false;
            utility.rechargeStock = 1;
            utility.requiredStock = 1;
            utility.stockToConsume = 1;
            utility.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumiw");
            utility.skillDescriptionToken = "YUUMI_UTIL_DESCRIPTION";
            utility.skillName = "YUUMI_UTIL";
            utility.skillNameToken = "YUUMI_UTIL";
            ContentAddition.AddSkillDef(utility);
            skillLocator.utility = characterPrefab.AddComponent<GenericSkill>();
            //apparently this is necessary
            RoR2.Skills.SkillFamily skillFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            skillFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            Reflection.SetFieldValue<RoR2.Skills.SkillFamily>(skillLocator.utility, "_skillFamily", skillFamily);
            RoR2.Skills.SkillFamily assignedFamily = skillLocator.utility.skillFamily;
            assignedFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = utility,
                viewableNode = new ViewablesCatalog.Node(utility.skillNameToken, false, null)
            };
            ContentAddition.AddSkillFamily(assignedFamily);
        }

        /// <summary>
        /// Builds the special family with two variants that use different machines: Special runs on
        /// Attach and SpecialAlt runs on Slide.
        /// </summary>
        private void SpecialSetup()
        {
            SkillLocator skillLocator = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("YUUMI_SPEC", "Final Chapter");
            LanguageAPI.Add("YUUMI_SPEC_DESCRIPTION", "Yuumi and Book channel for <style=cIsUtility>3.5s</style> to barrage 7 waves in the target direction that each deal <style=cIsDamage>200% damage</style> to enemies hit.");
            YuumiSkillDef special = ScriptableObject.CreateInstance<YuumiSkillDef>();
            special.activationState = new SerializableEntityStateType(typeof(Special));
            special.activationStateMachineName = "Attach";
            special.baseMaxStock = 1;
            // Both variants hold one charge with an 8-second recharge that begins when the skill
            // ends.
            special.baseRechargeInterval = 8f;
            special.beginSkillCooldownOnSkillEnd = true;
            special.canceledFromSprinting = false;
            special.fullRestockOnAssign = false;
            special.interruptPriority = InterruptPriority.Any;
            special.isCombatSkill = true;
            special.mustKeyPress = true;
            special.cancelSprintingOnActivation = false;
            special.rechargeStock = 1;
            special.requiredStock = 1;
            special.stockToConsume = 1;
            special.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumir");
            special.skillDescriptionToken = "YUUMI_SPEC_DESCRIPTION";
            special.skillName = "YUUMI_SPEC";
            special.skillNameToken = "YUUMI_SPEC";
            ContentAddition.AddSkillDef(special);
            skillLocator.special = characterPrefab.AddComponent<GenericSkill>();
            //apparently this is necessary
            RoR2.Skills.SkillFamily skillFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            skillFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            Reflection.SetFieldValue<RoR2.Skills.SkillFamily>(skillLocator.special, "_skillFamily", skillFamily);
            RoR2.Skills.SkillFamily assignedFamily = skillLocator.special.skillFamily;
            assignedFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = special,
                viewableNode = new ViewablesCatalog.Node(special.skillNameToken, false, null)
            };
            ContentAddition.AddSkillFamily(assignedFamily);
            //special mastery
            LanguageAPI.Add("YUUMI_SPECALT", "Final Paw");
            LanguageAPI.Add("YUUMI_SPECALT_DESCRIPTION", "Yuumi and Book channel for <style=cIsUtility>3.5s</style>, launching 5 waves in the target direction that each deal <style=cIsDamage>280% damage</style> and <style=cIsDamage>slows</style> enemies hit.");
            YuumiSkillDef specialAlt = ScriptableObject.CreateInstance<YuumiSkillDef>();
            specialAlt.activationState = new SerializableEntityStateType(typeof(SpecialAlt));
            // Because this variant runs on Slide, it shares that machine with whichever secondary
            // skill is equipped.
            specialAlt.activationStateMachineName = "Slide";
            specialAlt.baseMaxStock = 1;
            specialAlt.baseRechargeInterval = 8f;
            specialAlt.beginSkillCooldownOnSkillEnd = true;
            specialAlt.canceledFromSprinting = false;
            specialAlt.fullRestockOnAssign = false;
            specialAlt.interruptPriority = InterruptPriority.Any;
            specialAlt.isCombatSkill = true;
            specialAlt.mustKeyPress = true;
            specialAlt.cancelSprintingOnActivation = false;
            specialAlt.rechargeStock = 1;
            specialAlt.requiredStock = 1;
            specialAlt.stockToConsume = 1;
            specialAlt.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("yuumip2");
            specialAlt.skillDescriptionToken = "YUUMI_SPECALT_DESCRIPTION";
            specialAlt.skillName = "YUUMI_SPECALT";
            specialAlt.skillNameToken = "YUUMI_SPECALT";
            ContentAddition.AddSkillDef(specialAlt);
            // The special family registered above grows from one slot to two, and index 1 holds
            // SpecialAlt.
            Array.Resize<RoR2.Skills.SkillFamily.Variant>(ref assignedFamily.variants, assignedFamily.variants.Length + 1);
            assignedFamily.variants[assignedFamily.variants.Length - 1] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = specialAlt,
                unlockableDef = null,
                viewableNode = new ViewablesCatalog.Node(specialAlt.skillNameToken, false, null)
            };
        }
    }
}
