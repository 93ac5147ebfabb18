using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BepInEx.Bootstrap;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Yuumi;
using static System.FormattableString;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The host's part: loads the plugin, prints the lobby, shows the display model, then plays the
    /// survivor from typed commands, one a line.
    /// </summary>
    public class Host
    {
        static bool loaded;
        readonly SurvivorDef survivor;
        readonly Dictionary<string, GameObject> spawned = new Dictionary<string, GameObject>();
        readonly int[] variants = new int[4];
        uint skin;
        GameObject display;
        CharacterBody yuumi;

        public static void Main()
        {
            Host host = new Host();
            for (string line; (line = Console.ReadLine()) != null;)
            {
                try
                {
                    host.Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"{line}: {e.Message}");
                }
            }
        }

        /// <summary>
        /// Loads the plugin once per process; each host starts on a new stage.
        /// </summary>
        public Host()
        {
            if (!loaded)
            {
                Chainloader.LoadPlugins(typeof(MainPlugin).Assembly);
                loaded = true;
            }
            SceneManager.LoadScene("lobby");
            survivor = ContentAddition.survivorDefs.First();
            SkillLocator skills = survivor.bodyPrefab.GetComponent<SkillLocator>();
            Console.WriteLine($"{Language.GetString(survivor.cachedName)}: {Language.GetString(survivor.descriptionToken)}");
            string[] slots = { "primary", "secondary", "utility", "special" };
            GenericSkill[] slotSkills = { skills.primary, skills.secondary, skills.utility, skills.special };
            for (int i = 0; i < slots.Length; i++)
                Console.WriteLine($"{slots[i]}: {string.Join(" / ", slotSkills[i].skillFamily.variants.Select(v => Language.GetString(v.skillDef.skillNameToken)))}");
            Console.WriteLine($"passive: {Language.GetString(skills.passiveSkill.skillNameToken)}");
            SkinDef[] skins = survivor.bodyPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<ModelSkinController>().skins;
            Console.WriteLine($"skins: {string.Join(", ", skins.Select(s => Language.GetString(s.nameToken)))}");
            display = Object.Instantiate(survivor.displayPrefab);
        }

        public void Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            switch (words[0])
            {
                case "loadout":
                    variants[words[1] == "special" ? 3 : 1] = int.Parse(words[2]);
                    break;
                case "skin":
                    skin = uint.Parse(words[1]);
                    break;
                case "start":
                    Start();
                    break;
                case "spawn":
                    Spawn(words[1], Vector(words, 2));
                    break;
                case "aim":
                    yuumi.GetComponent<InputBankTest>().aimDirection = Vector(words, 1).normalized;
                    break;
                case "move":
                    yuumi.GetComponent<InputBankTest>().moveVector = new Vector3(Number(words[1]), 0f, Number(words[2]));
                    break;
                case "press":
                    InputBankTest input = yuumi.GetComponent<InputBankTest>();
                    Button(input, words[1]).PushState(true);
                    Loop.Step();
                    Button(input, words[1]).PushState(false);
                    break;
                case "wait":
                    Loop.Run(Number(words[1]));
                    break;
                case "item":
                    spawned[words[1]].GetComponent<CharacterBody>().inventory.GiveItem((ItemIndex)int.Parse(words[2]), int.Parse(words[3]));
                    break;
                case "level":
                    yuumi.level = Number(words[1]);
                    yuumi.RecalculateStats();
                    break;
                case "hurt":
                    spawned[words[1]].GetComponent<HealthComponent>().TakeDamage(new DamageInfo { damage = Number(words[2]) });
                    break;
                case "status":
                    foreach (KeyValuePair<string, GameObject> entry in spawned)
                        Console.WriteLine(Status(entry.Key, entry.Value));
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }

        void Start()
        {
            if (display)
                Object.Destroy(display);
            GameObject masterPrefab = ContentAddition.masters.First(m => m.GetComponent<CharacterMaster>().bodyPrefab == survivor.bodyPrefab);
            CharacterMaster master = Object.Instantiate(masterPrefab).GetComponent<CharacterMaster>();
            master.gameObject.AddComponent<PlayerCharacterMasterController>();
            master.teamIndex = TeamIndex.Player;
            master.bodyPrefab = survivor.bodyPrefab;
            yuumi = master.SpawnBody(Vector3.zero, Quaternion.identity);
            yuumi.name = "yuumi";
            yuumi.skinIndex = skin;
            foreach (GenericSkill slot in new[] { yuumi.skillLocator.secondary, yuumi.skillLocator.special })
                slot.SetBaseSkill(slot.skillFamily.variants[variants[yuumi.skillLocator.GetSkillSlotIndex(slot)]].skillDef);
            spawned["yuumi"] = yuumi.gameObject;
            Loop.Step();
        }

        void Spawn(string kind, Vector3 position)
        {
            string name = kind + (spawned.Keys.Count(k => k.StartsWith(kind)) + 1);
            if (kind == "wall")
            {
                GameObject wall = new GameObject(name);
                wall.transform.position = position;
                BoxCollider box = wall.AddComponent<BoxCollider>();
                box.size = new Vector3(2f, 4f, 2f);
                box.center = new Vector3(0f, 2f, 0f);
                spawned[name] = wall;
                return;
            }
            if (kind != "ally" && kind != "player" && kind != "enemy")
                throw new ArgumentException("unknown kind " + kind);
            GameObject masterPrefab = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/CommandoMonsterMaster.prefab").WaitForCompletion();
            CharacterMaster master = Object.Instantiate(masterPrefab).GetComponent<CharacterMaster>();
            if (kind == "player")
                master.gameObject.AddComponent<PlayerCharacterMasterController>();
            master.teamIndex = kind == "enemy" ? TeamIndex.Monster : TeamIndex.Player;
            CharacterBody body = master.SpawnBody(position, Quaternion.identity);
            body.name = name;
            spawned[name] = body.gameObject;
            Loop.Step();
        }

        static ref InputBankTest.ButtonState Button(InputBankTest input, string name)
        {
            switch (name)
            {
                case "primary":
                    return ref input.skill1;
                case "secondary":
                    return ref input.skill2;
                case "utility":
                    return ref input.skill3;
                case "special":
                    return ref input.skill4;
                case "jump":
                    return ref input.jump;
            }
            throw new ArgumentException("unknown button " + name);
        }

        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static Vector3 Vector(string[] words, int first) => new Vector3(Number(words[first]), Number(words[first + 1]), Number(words[first + 2]));

        static string Text(Vector3 v) => Invariant($"({v.x:0.#}, {v.y:0.#}, {v.z:0.#})");

        static string Status(string name, GameObject spawnedObject)
        {
            if (!spawnedObject)
                return name + " is gone";
            CharacterBody body = spawnedObject.GetComponent<CharacterBody>();
            if (!body)
                return $"{name} at {Text(spawnedObject.transform.position)}";
            HealthComponent health = body.healthComponent;
            SkillLocator skills = body.skillLocator;
            string buffs = string.Join(" ", body.timedBuffs.Select(b => b.buffDef == Prefabs.zoom ? "zoom" : b.buffDef == Prefabs.zoomies ? "zoomies" : b.buffDef.name));
            string items = string.Join(" ", body.inventory.itemStacks.Select((count, index) => count > 0 ? $"{index}x{count}" : null).Where(s => s != null));
            string machines = string.Join(", ", spawnedObject.GetComponents<EntityStateMachine>().Select(m => $"{m.customName}: {m.state?.GetType().Name}"));
            string slots = string.Join(" ", new[] { skills.primary, skills.secondary, skills.utility, skills.special }.Select(s => s && s.skillDef ? s.skillDef.skillName : "-"));
            string meshes = string.Join(" ", body.GetComponent<ModelLocator>().modelTransform.GetComponentsInChildren<SkinnedMeshRenderer>().Select(m => m.name));
            AttachBehaviour attach = spawnedObject.GetComponent<AttachBehaviour>();
            string attached = attach && attach.AttachedBody ? attach.AttachedBody.name : "-";
            return Invariant($"{name} ({body.teamComponent.teamIndex}) at {Text(body.transform.position)}: health {health.health:0.##}/{health.fullHealth:0.##}, barrier {health.barrier:0.##}, move speed {body.moveSpeed:0.##}, attack speed {body.attackSpeed:0.##}, damage {body.damage:0.##}, buffs [{buffs}], items [{items}], model [{meshes}], {machines}, skills {slots}, attached {attached}");
        }
    }
}
