/*
 * Runs each skill through scripted sessions and checks the printed fire lines, damage lines,
 * sounds and status lines. Damage patterns accept either the plain value or the doubled crit
 * value.
 */
using Xunit;
using static Tests.Session;

namespace Tests
{
    public class SkillTests
    {
        [Fact]
        public void StraightShotDamagesAnEnemyAhead()
        {
            string output = new Session("start|spawn enemy 0 0 20|aim 0 0 1|press primary|wait 1").Output;
            // 18 is 1.5 times the base damage of 12.
            Assert.Contains("yuumi fires YuumiAttackProjectile: damage 18", output);
            Assert.Equal(1, Count(output, "^enemy1 takes (18|36( crit)?) damage"));
            Assert.Contains("sound Play_Yuumi_Attack_Hit", output);
        }

        [Fact]
        public void AttachedPrimaryIsTheProwlingOverrideWithOneStock()
        {
            Session session = new Session(Attached + "|spawn enemy 20 0 10|aim 1 0 0|press primary|wait 1|press primary|wait 0.5");
            // 72 is 6 times base damage; primary is pressed twice but fires once, showing the
            // single stock.
            Assert.Equal(1, Count(session.Output, "fires YuumiProwlingProjectile: damage 72"));
            Assert.Equal(1, Count(session.Output, "^enemy1 takes (72|144( crit)?) damage"));
            // Jumping detaches Yuumi, and after 0.6 s primary is the straight shot again.
            string detached = session.Run("press jump|wait 0.6|press primary|wait 0.5");
            Assert.Contains("fires YuumiAttackProjectile: damage 18", detached);
        }

        [Fact]
        public void AttachedShotsPassThroughTheHostAndTheProwlingOneHitsAWallWeakly()
        {
            string through = new Session(Attached + "|spawn enemy -20 0 10|aim -1 0 0|press primary|wait 1").Output;
            // The enemy is hit once while Yuumi rides the ally, so the shot is not stopped by the
            // host.
            Assert.Equal(1, Count(through, "^enemy1 takes (72|144( crit)?) damage"));
            Assert.Equal(1, Count(through, "^sound Play_Yuumi_Projectile_Hit$"));

            string wall = new Session(Attached + "|spawn wall -10 0 10|aim -1 0 0|press primary|wait 1").Output;
            // A prowling shot that hits a wall plays only the weak hit sound.
            Assert.Equal(1, Count(wall, "^sound Play_Yuumi_Projectile_Hit_Weak$"));
            Assert.Equal(0, Count(wall, "^sound Play_Yuumi_Projectile_Hit$"));

            string straight = new Session("start|spawn wall 0 0 10|aim 0 0 1|press primary|wait 1").Output;
            // An unattached shot against the same kind of wall plays the normal attack hit sound
            // and never the weak one.
            Assert.Equal(1, Count(straight, "^sound Play_Yuumi_Attack_Hit$"));
            Assert.Equal(0, Count(straight, "Hit_Weak"));
        }

        [Fact]
        public void ZoomiesGivesBarrierAndSpeedUntilTheBuffRunsOut()
        {
            Session session = new Session("start|press secondary|wait 0.1|press secondary|wait 0.1|status");
            // The second press 0.1 s later does not heal again, so the heal sound is printed only
            // once.
            Assert.Equal(1, Count(session.Output, "^sound Play_Yuumi_Heal"));
            // Move speed 7 × 1.4 = 9.8 and attack speed 1 × 1.35 = 1.35 while zoomies lasts.
            Assert.Contains("barrier 20, move speed 9.8, attack speed 1.35, damage 12, buffs [zoomies]", Status(session.Output, "yuumi"));
            string later = session.Run("wait 5.5|status");
            // After 5.5 s the buff is gone and the stats are back to base.
            Assert.Contains("move speed 7, attack speed 1, damage 12, buffs []", Status(later, "yuumi"));
        }

        [Fact]
        public void BestFriendHealsAndAddsMoveSpeed()
        {
            string output = new Session("loadout secondary 1|start|hurt yuumi 50|press secondary|wait 0.1|status").Output;
            // 50 damage leaves 50 health, so reaching 70 means 20 was healed; move speed 7 × 1.5 =
            // 10.5.
            Assert.Contains("health 70/100, barrier 0, move speed 10.5, attack speed 1, damage 12, buffs [zoom]", Status(output, "yuumi"));
        }

        [Fact]
        public void AttachedSecondaryGoesToTheHost()
        {
            string output = new Session(Attached + "|press secondary|wait 0.1|status").Output;
            Assert.Contains("barrier 22, move speed 9.8, attack speed 1.35, damage 12, buffs [zoomies]", Status(output, "ally1"));
            // The buff and barrier go only to the host, and Yuumi keeps base stats.
            Assert.Contains("barrier 0, move speed 7, attack speed 1, damage 12, buffs []", Status(output, "yuumi"));
        }

        [Fact]
        public void FinalChapterFiresSevenWavesAndLocksThePrimary()
        {
            Session session = new Session("start|spawn enemy 0 0 15|aim 0 0 1|press special|wait 0.2|press primary|wait 3.6");
            // 24 is 2 times base damage, and all seven waves start from the same point along the
            // first aim.
            Assert.Equal(7, Count(session.Output, @"fires YuumiUltProjectile: damage 24( crit)?, Generic, from \(0, 0.3, 8\) along \(0, 0, 1\)"));
            // At least three of the seven waves must reach the enemy at z = 15.
            Assert.True(Count(session.Output, "^enemy1 takes (24|48( crit)?) damage") >= 3);
            Assert.Contains("sound Play_Yuumi_R_Hit", session.Output);
            // The primary pressed during the ult fires nothing, and after it ends primary works
            // again.
            Assert.Equal(0, Count(session.Output, "YuumiAttackProjectile"));
            Assert.Contains("fires YuumiAttackProjectile", session.Run("press primary|wait 0.5"));
        }

        [Fact]
        public void FinalChapterFollowsTheAimAndAttackSpeedShortensIt()
        {
            // Zoomies attack speed speeds up the waves so all seven fire within 2.7 s; only the
            // first goes along the starting aim and the other six follow the new one.
            Session session = new Session("start|press secondary|wait 0.7|press special|wait 0.2|aim 1 0 0|wait 2.5|status");
            Assert.Equal(1, Count(session.Output, @"fires YuumiUltProjectile: .* along \(0, 0, 1\)"));
            Assert.Equal(6, Count(session.Output, @"fires YuumiUltProjectile: .* along \(1, 0, 0\)"));
            Assert.Contains("Attach: Idle", Status(session.Output, "yuumi"));
        }

        [Fact]
        public void FinalPawFiresFiveSlowingWavesInItsFirstDirection()
        {
            string output = new Session("loadout special 1|start|aim 0 0 1|press special|wait 0.2|aim 1 0 0|wait 3.6").Output;
            // 33.6 is 2.8 times base damage; all five waves keep the first direction even though
            // the aim turns.
            Assert.Equal(5, Count(output, @"fires YuumiUltProjectile: damage 33.6( crit)?, SlowOnHit, from \(0, 0.3, 8\) along \(0, 0, 1\)"));
            Assert.Equal(5, Count(output, "fires YuumiUltProjectile"));
        }
    }
}
