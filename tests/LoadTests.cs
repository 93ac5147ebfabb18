/*
 * Checks that the plugin loads fully through a fresh test Session: the generated config file, the
 * single registered survivor with its skill families, skins, master, buffs and projectiles, a
 * playable sound event, and the summary printed while loading. The other tests check that the
 * lobby display sound stops at stage start, that the chosen skin shows only its own mesh, and that
 * level-ups change the printed stats.
 */
using System.IO;
using System.Linq;
using R2API;
using RoR2;
using UnityEngine;
using Xunit;
using Yuumi;
using static Tests.Session;

namespace Tests
{
    public class LoadTests
    {
        [Fact]
        public void PluginRegistersTheSurvivorAndTheLobbyListsIt()
        {
            Session session = new Session();
            // The config file exists on disk once the Session has built the host; the test reads
            // the file itself and expects the item-giving option to default to off.
            string config = File.ReadAllText("BepInEx/config/com.Garterio.Yuumi.cfg");
            Assert.Contains("[Give Items To Attached Players]", config);
            Assert.Contains("Enable = false", config);

            // Assert.Single fails if ContentAddition holds no survivor or more than one.
            SurvivorDef survivor = Assert.Single(ContentAddition.survivorDefs);
            Assert.Equal("YuumiBody", survivor.bodyPrefab.name);
            Assert.Equal("Yuumi", Language.GetString(survivor.cachedName));
            SkillLocator skills = survivor.bodyPrefab.GetComponent<SkillLocator>();
            // Each slot is reduced to its variant skill names joined by spaces, so secondary and
            // special, which have two variants each, must list both names in this order.
            Assert.Equal(new[] { "YUUMI_M1", "YUUMI_M2 YUUMI_M2ALT", "YUUMI_UTIL", "YUUMI_SPEC YUUMI_SPECALT" },
                new[] { skills.primary, skills.secondary, skills.utility, skills.special }.Select(s => string.Join(" ", s.skillFamily.variants.Select(v => v.skillDef.skillName))));
            Assert.Equal(7, survivor.bodyPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<ModelSkinController>().skins.Length);
            // Assert.Same checks identity: the master named "YuumiMaster" must reference the very
            // body prefab that was registered.
            Assert.Same(survivor.bodyPrefab, ContentAddition.masters.Single(m => m.name == "YuumiMaster").GetComponent<CharacterMaster>().bodyPrefab);
            Assert.Equal(2, ContentAddition.buffDefs.Count);
            Assert.Equal(new[] { "YuumiAttackProjectile", "YuumiProwlingProjectile", "YuumiUltProjectile" }, ContentAddition.projectiles.Select(p => p.name));
            // PostEvent returns 0 when the event cannot be posted, so a nonzero id shows that
            // Play_Yuumi_Heal resolves.
            Assert.NotEqual(0u, AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Heal, null));

            Assert.Contains("secondary: Zoomies / Best Friend", session.Output);
            Assert.Contains("special: Final Chapter / Final Paw", session.Output);
            Assert.Contains("passive: Book of Thresholds", session.Output);
            Assert.Contains("skins: Default, Battle Principal, Heartseeker, Yuubee, Bewitching, EDG, Shiba", session.Output);
        }

        [Fact]
        public void DisplaySoundStopsAtStartAndTheChosenSkinShowsOnlyItsMesh()
        {
            Session session = new Session();
            Assert.Contains("sound Play_Yuumi_Respawn", session.Output);
            // Run returns only the output of these commands, so the respawn sound printed during
            // construction is not in it.
            string output = session.Run("skin 3|start|status");
            Assert.Contains("sound stopped Play_Yuumi_Respawn", output);
            Assert.Contains("health 100/100, barrier 0, move speed 7, attack speed 1, damage 12,", Status(output, "yuumi"));
            // Only yuumi_skin03 appears in the model list, so the meshes of every other skin are
            // hidden.
            Assert.Contains("model [yuumi_skin03],", Status(output, "yuumi"));
        }

        [Fact]
        public void LevelRaisesDamageAndHealth()
        {
            // Compared with the 100 health and 12 damage seen at start in the other test, level 6
            // shows 175 more health and 12 more damage.
            string output = new Session("start|level 6|status").Output;
            Assert.Contains("health 275/275, barrier 0, move speed 7, attack speed 1, damage 24,", Status(output, "yuumi"));
        }
    }
}
