/*
 * Routes the utility input. It dashes when there is nothing to attach to or the body is not player
 * controlled; otherwise it attaches, detaches or switches to another ally through behaviour. Each
 * path hands off to another state on the authority, so this state acts only in OnEnter.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace Yuumi
{
    internal class Utility : YuumiState
    {
        public override void OnEnter()
        {
            base.OnEnter();
            // && binds tighter than ||, so on the authority a non-player body always dashes, and a
            // player dashes only with neither a target nor an attachment.
            if (!behaviour.target && !behaviour.isAttached || !characterBody.isPlayerControlled)
            {
                if (isAuthority)
                {
                    outer.SetNextState(new UtilityDash());
                    return;
                }
            }
            if (attachedBody)
            {
                // When attached with no target, it detaches, resets the first EntityStateMachine
                // on this object to main and moves on to UtilityEnd.
                if (!behaviour.target)
                {
                    AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Detach, gameObject);
                    behaviour.Detach(null);
                    if (isAuthority)
                    {
                        GetComponent<EntityStateMachine>().SetNextStateToMain();
                        outer.SetNextState(new UtilityEnd());
                    }
                }
                else
                {
                    // When switching allies, it clears setPos on a current AttachState before
                    // detaching toward the new body and attaching again.
                    if (behaviour.target.healthComponent.body != attachedBody)
                    {
                        var attach = GetComponent<EntityStateMachine>();
                        if (attach && attach.state is AttachState attachState)
                        {
                            attachState.setPos = false;
                        }
                        behaviour.Detach(behaviour.target.healthComponent.body);
                        Attach();
                    }                 
                }
            }
            else
            {
                Attach();
            }
        }

        /// <summary>
        /// behaviour.Attach runs on every instance, then the authority moves to DashTowardsBody.
        /// </summary>
        private void Attach()
        {
            behaviour.Attach();
            if (isAuthority)
            {
                outer.SetNextState(new DashTowardsBody());
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
           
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
