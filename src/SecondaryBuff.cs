/*
 * Shared base for both secondary skills. Subclasses set buff, then OnEnter gives that buff for 5
 * seconds to the attached body or to Yuumi, plays the matching heal animation and sound, and the
 * state ends after a duration scaled by attack speed.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace Yuumi
{
    internal class SecondaryBuff : YuumiState
    {
        private float duration;
        private float baseDuration = 0.65f;
        /// <summary>
        /// Public so that subclasses can set it before calling base.OnEnter. AddTimedBuff uses
        /// whatever value it holds at that point.
        /// </summary>
        public BuffDef buff;

        public override void OnEnter()
        {
            base.OnEnter();
            // At attack speed 1.3, the state lasts 0.65/1.3 = 0.5 s.
            duration = baseDuration / attackSpeedStat;
            string anim = "HealDetached";
            if (attachedBody)
            {
                anim = "HealAttached";
                // Buffs are added only on the server, while the animation and sound play on every
                // instance.
                if (NetworkServer.active)
                {
                    attachedBody.AddTimedBuff(buff, 5f);
                }
            }
            else if (NetworkServer.active)
            {
                characterBody.AddTimedBuff(buff, 5f);
            }
            PlayAnimation("FullBody, Override", anim, "M2", duration);
            AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Heal, gameObject);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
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
            return InterruptPriority.Skill;
        }
    }
}
