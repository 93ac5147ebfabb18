/*
 * Runs scripted game sessions to check attaching to allies: each Session runs commands separated
 * by "|", and Status pulls one character's line from the output for the asserts to match (attached
 * target, skills, items, position). Most tests start from the shared Attached script and extend
 * it.
 */
using RoR2;
using UnityEngine;
using Xunit;
using Yuumi;
using static Tests.Session;

namespace Tests
{
    public class AttachTests
    {
        [Fact]
        public void AttachLendsItemsButNotBlacklistedOnesAndJumpTakesThemBack()
        {
            // Appending status to the shared setup prints the state right after attaching, before
            // session.Run sends any further commands.
            Session session = new Session(Attached + "|status");
            string yuumi = Status(session.Output, "yuumi");
            Assert.Contains("attached ally1", yuumi);
            Assert.Contains("skills YUUMI_M1ALT ", yuumi);
            // The position is checked to within 0.1 units of the expected attach spot, not for
            // exact equality.
            Assert.True(Vector3.Distance(new Vector3(1f, 1f, 10f), Position(yuumi)) < 0.1f);
            Assert.Contains("items [0x5]", Status(session.Output, "ally1"));
            Assert.False(Body("yuumi").mainHurtBox.gameObject.activeInHierarchy);

            // Run continues the same session, so ally1 still holds the lent items when the jump
            // ends the attachment; the wait gives the detach time to finish before status is read.
            string output = session.Run("item yuumi 0 2|press jump|wait 0.6|status");
            Assert.Contains("sound Play_Yuumi_Detach", output);
            Assert.Contains("attached -", Status(output, "yuumi"));
            Assert.Contains("skills YUUMI_M1 ", Status(output, "yuumi"));
            Assert.Contains("items [0x2]", Status(output, "ally1"));
            Assert.True(Body("yuumi").mainHurtBox.gameObject.activeInHierarchy);
        }

        [Fact]
        public void HostDeathDetaches()
        {
            Session session = new Session(Attached);
            string output = session.Run("hurt ally1 110|wait 0.6|status");
            Assert.Contains("sound Play_Yuumi_Detach", output);
            Assert.Contains("Body: CharacterMain", Status(output, "yuumi"));
            Assert.Contains("attached -", Status(output, "yuumi"));
        }

        [Fact]
        public void UtilityOnAnotherAllySwitchesAndMovesTheItems()
        {
            // Aiming along +x points at ally2, spawned at x 10; its expected spot below is exactly
            // 10 units further along x than ally1's in the first test.
            Session session = new Session(Attached + "|spawn ally 10 0 10|aim 1 0 0|wait 0.6|press utility|wait 1|status");
            Assert.Contains("attached ally2", Status(session.Output, "yuumi"));
            Assert.True(Vector3.Distance(new Vector3(11f, 1f, 10f), Position(Status(session.Output, "yuumi"))) < 0.1f);
            Assert.Contains("items [0x2]", Status(session.Output, "ally1"));
            Assert.Contains("items [0x3]", Status(session.Output, "ally2"));
        }

        [Fact]
        public void UtilityWithNoTargetWhileAttachedDetaches()
        {
            // Aiming straight up leaves no ally in aim.
            Session session = new Session(Attached + "|aim 0 1 0|wait 0.6|press utility|wait 0.6|status");
            Assert.Contains("attached -", Status(session.Output, "yuumi"));
            Assert.Contains("items [0x2]", Status(session.Output, "ally1"));
        }

        [Fact]
        public void UtilityWithNoAllyInAimDashesForward()
        {
            // Without Attached, Yuumi starts unattached, so the dash must carry it 10 to 12 units
            // along z with no drift on x.
            Vector3 position = Position(Status(new Session("start|press utility|wait 0.5|status").Output, "yuumi"));
            Assert.InRange(position.z, 10f, 12f);
            Assert.Equal(0f, position.x);
        }

        [Fact]
        public void PlayerHostIsLentItemsOnlyWithTheSetting()
        {
            const string attachToPlayer = "start|item yuumi 0 3|spawn player 0 0 10|aim 0 0 1|wait 0.3|press utility|wait 1|status";
            Assert.Contains("items []", Status(new Session(attachToPlayer).Output, "player1"));
            // The setting is a shared static, so finally resets it to false and later tests still
            // see the default.
            MainPlugin.giveItemsToPlayers.Value = true;
            try
            {
                Assert.Contains("items [0x3]", Status(new Session(attachToPlayer).Output, "player1"));
            }
            finally
            {
                MainPlugin.giveItemsToPlayers.Value = false;
            }
        }
    }
}
