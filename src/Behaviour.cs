/*
 * Lets a character pick an allied body and latch onto it. Every 0.1 seconds the tracker searches
 * along the aim ray for same-team bodies in line of sight, leaving out itself and its current
 * host, and points an indicator at the first distance-sorted result. Attach parents a marker to
 * that target, installs a Contextual primary override and, on the server, copies the holder's item
 * counts to the host. Detach and OnDisable take those counts back, and skill definitions poll the
 * canExecute flags.
 */
using R2API;
using R2API.Networking;
using R2API.Networking.Interfaces;
using R2API.ScriptableObjects;
using RoR2;
using RoR2.Orbs;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using On.RoR2.Projectile;
using System.Linq;

namespace Yuumi
{
    internal static class BullseyeSearchExtensions
    {
        /// <summary>
        /// Keeps only candidates whose body is on the given team, so passing the searcher's own
        /// team leaves allies. It must run after RefreshCandidates.
        /// </summary>
        public static void FilterOutEnemies(this BullseyeSearch search, TeamIndex teamIndex)
        {
            search.candidatesEnumerable = search.candidatesEnumerable.Where(v => v.hurtBox.healthComponent.body.teamComponent.teamIndex == teamIndex);
        }

    }
    class AttachBehaviour : HuntressTracker
    {
        /// <summary>
        /// Shared by every instance and set as a Contextual-priority override on the holder's
        /// primary while attached.
        /// </summary>
        internal static SkillDef primaryOverride;

        public bool enable = true;

        /// <summary>
        /// YuumiSkillDef reads these: the primary slot checks canExecutePrimary and every other
        /// slot checks canExecute. Attach sets canExecute to false.
        /// </summary>
        public bool canExecute = true;
        public bool canExecutePrimary = true;

        private CharacterBody attachedBody;

        private float stopwatch;

        private GameObject attachment;

        private Inventory inventory;
        private Inventory yuumiInventory;
        /// <summary>
        /// Counts handed over on Attach, indexed by ItemIndex, so RemoveItems takes back exactly
        /// these. It is null when nothing is lent.
        /// </summary>
        private int[] lentItems;

        public CameraTargetParams.AimRequest aimRequest;

        public CharacterBody AttachedBody
        {
            get
            {
                // Turns a destroyed Unity object into a real null, so plain null checks see a gone
                // host as absent.
                return attachedBody ? attachedBody : null;
            }
        }
        public Transform attachmentPosition
        {
            get
            {
                return attachment ? attachment.GetComponent<ChildLocator>().FindChild("position") : null;
            }
        }
        public bool isAttached
        {
            get
            {
                return attachedBody;
            }
        }
        public HurtBox target
        {
            get
            {
                return trackingTarget ? trackingTarget : null;
            }
        }

        List<ItemIndex> itemBlacklist;

        private void Awake()
        {
            base.Awake();
            indicator = new Indicator(base.gameObject, Prefabs.yuumiIndicator);
            indicator.active = true;
            // Items in this list are skipped both when lending and when taking back, so the two
            // loops touch the same indices.
            itemBlacklist = new List<ItemIndex>
            {
                DLC1Content.Items.HealingPotion.itemIndex,
                DLC1Content.Items.BearVoid.itemIndex,
                RoR2Content.Items.ExtraLife.itemIndex,
                RoR2Content.Items.ExtraLifeConsumed.itemIndex,
                DLC1Content.Items.FragileDamageBonusConsumed.itemIndex,
                DLC1Content.Items.HealingPotionConsumed.itemIndex,
                DLC1Content.Items.RegeneratingScrapConsumed.itemIndex,
                DLC1Content.Items.ExtraLifeVoid.itemIndex,
                DLC1Content.Items.ExtraLifeVoidConsumed.itemIndex
            };
        }

        private void OnEnable()
        {
            // Ten updates a second matches the 0.1 second search timer in FixedUpdate, and
            // candidates beyond 100 units are ignored.
            this.trackerUpdateFrequency = 10f;
            this.maxTrackingDistance = 100f;
        }

        /// <summary>
        /// Replaces the host with newBody, which is null by default, then returns lent items. The
        /// marker is left in place until the next Attach reparents it or OnDisable destroys it.
        /// </summary>
        public void Detach(CharacterBody newBody = null)
        {
            if (characterBody && characterBody.skillLocator && characterBody.skillLocator.primary.HasSkillOverrideOfPriority(RoR2.GenericSkill.SkillOverridePriority.Contextual))
            {
                characterBody.skillLocator.primary.UnsetSkillOverride(this, primaryOverride, RoR2.GenericSkill.SkillOverridePriority.Contextual);
            }
            attachedBody = newBody;
            RemoveItems();
        }
        public void Attach()
        {
            if (characterBody && characterBody.skillLocator)
            {
                characterBody.skillLocator.primary.SetSkillOverride(this, primaryOverride, RoR2.GenericSkill.SkillOverridePriority.Contextual);
            }
            if (!attachment)
            {
                attachment = Instantiate(Prefabs.attachAttachment, target.healthComponent.body.transform);
            }
            else
            {
                attachment.transform.SetParent(target.healthComponent.body.transform);
            }
            attachment.transform.localPosition = target.healthComponent.body.mainHurtBox.transform.localPosition;
            // The child point sits two body radii out along the marker's local x axis. For
            // example, a radius of 1.5 gives x = 3.
            attachment.GetComponent<ChildLocator>().FindChild("position").localPosition = new Vector3(target.healthComponent.body.radius * 2, 0f, 0f);
            attachedBody = target.healthComponent.body;
            // Hosts that are not player-controlled always receive items; player hosts receive them
            // only when the giveItemsToPlayers config entry is on.
            if (!attachedBody.isPlayerControlled || MainPlugin.giveItemsToPlayers.Value)
            {
                if (attachedBody.inventory)
                    inventory = attachedBody.inventory;
                else inventory = null;
                // Lending happens only on the server, and only once FixedUpdate has cached the
                // holder's inventory.
                if (inventory && yuumiInventory && NetworkServer.active)
                {
                    lentItems = new int[yuumiInventory.itemStacks.Length];
                    for (int i = 0; i < yuumiInventory.itemStacks.Length; i++)
                    {
                        ItemIndex index = (ItemIndex)i;
                        if (!itemBlacklist.Contains(index))
                        {
                            // If the holder has 3 of item index 5, lentItems[5] becomes 3 and the
                            // host gains 3. Zero counts are recorded as 0.
                            lentItems[i] = yuumiInventory.GetItemCount(index);
                            inventory.GiveItem(index, lentItems[i]);
                        }
                    }
                }

            }
            this.canExecute = false;
        }

        private void FixedUpdate()
        {
            base.FixedUpdate();
            if (yuumiInventory == null)
            {
                // The holder's inventory is cached on the first tick it exists. Until then Attach
                // lends nothing.
                if (characterBody && characterBody.inventory) yuumiInventory = characterBody.inventory;
            }
            // Zeroing the inherited stopwatch each tick keeps it from building up. The search runs
            // on the local 0.1 second timer below instead.
            this.trackerUpdateStopwatch = 0f;
            if (indicator.active)
            {
                stopwatch += Time.fixedDeltaTime;
                if (stopwatch >= 0.1f)
                {
                    stopwatch = 0;
                    Ray aimRay = new Ray(this.inputBank.aimOrigin, this.inputBank.aimDirection);
                    this.search.filterByLoS = true;
                    this.search.searchOrigin = aimRay.origin;
                    this.search.searchDirection = aimRay.direction;
                    this.search.sortMode = BullseyeSearch.SortMode.Distance;
                    this.search.maxDistanceFilter = this.maxTrackingDistance;
                    this.search.maxAngleFilter = this.maxTrackingAngle;
                    this.search.RefreshCandidates();
                    this.search.FilterOutGameObject(base.gameObject);
                    if (attachedBody)
                    {
                        // Excluding the current host keeps the indicator from landing back on the
                        // body it is already attached to.
                        search.FilterOutGameObject(attachedBody.gameObject);
                    }
                    this.search.FilterOutEnemies(this.teamComponent.teamIndex);
                    this.trackingTarget = search.GetResults().FirstOrDefault();

                    this.indicator.targetTransform = (this.trackingTarget ? this.trackingTarget.transform : null);
                }
            }
        }

        /// <summary>
        /// Takes back as many of each item as were lent on attaching, so items the support picks
        /// up meanwhile stay with her. The host's inventory is then forgotten, so a second call
        /// takes nothing more.
        /// </summary>
        public void RemoveItems()
        {
            // Only the server takes items back, matching where Attach gave them. Clients just
            // clear the fields.
            if (inventory && lentItems != null && NetworkServer.active)
            {
                for (int i = 0; i < lentItems.Length; i++)
                {
                    ItemIndex index = (ItemIndex)i;
                    if (!itemBlacklist.Contains(index))
                    {
                        inventory.RemoveItem(index, lentItems[i]);
                    }
                }
            }
            inventory = null;
            lentItems = null;
        }

        private void OnDisable()
        {
            if (attachment)
            {
                Destroy(attachment);
            }
            RemoveItems();
        }

    }
}
