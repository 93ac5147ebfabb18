/*
 * Dashes the character toward its mount's attachment point and then mounts it. OnEnter checks
 * whether the first state machine on the object is already running AttachState. If it is, that
 * state's snapping is paused so the dash can move freely. Each FixedUpdate pushes root motion
 * toward the anchor until it is within 5 units. The authority then starts AttachState if it was
 * not already riding and moves this machine to UtilityEnd, a 0.5 s tail before the main state.
 */
using EntityStates;
using RoR2;
using UnityEngine;

namespace Yuumi
{
    internal class DashTowardsBody : YuumiState
    {
        /// <summary>
        /// Multiplier on moveSpeedStat: with moveSpeedStat 7 and a 0.02 s fixed step, each tick
        /// adds 7 * 15 * 0.02 = 2.1 units of root motion.
        /// </summary>
        private float speed = 15f;
        private Transform position;
        private bool isAttached;
        private EntityStateMachine stateMachine;
        private AttachState state;

        public override void OnEnter()
        {
            base.OnEnter();
            stateMachine = GetComponent<EntityStateMachine>();
            // state is set only when the machine's current state is AttachState, which marks a
            // dash made while already riding.
            if (stateMachine && (state = stateMachine.state as AttachState) != null)
            {
                isAttached = true;
                state.setPos = false;
            }
            EffectManager.SimpleMuzzleFlash(Prefabs.DashTrailEffect, gameObject, "neck", false);
            // Advances the utility skill's recharge by 4.5 seconds as the dash starts.
            skillLocator.utility.RunRecharge(4.5f);
            AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Attach_Cast, gameObject);
            PlayAnimation("FullBody, Override", "Attach", "Utility", 0.4f);
            position = behaviour.attachmentPosition;
            // Ungrounding first lets the small hop lift the motor off the ground.
            characterMotor.Motor.ForceUnground();
            SmallHop(characterMotor, 100f);
            // Requests the Aura aim type; AttachState.OnEnter disposes this request once she is
            // mounted, OnExit when she was already riding.
            CameraZoomOut();
        }

        /// <summary>
        /// Called only while more than 5 units from the anchor, so the result is never a zero
        /// vector.
        /// </summary>
        private Vector3 direction()
        {
            return (position.position - transform.position).normalized;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (position)
            {
                // Move towards body
                if (characterMotor && Vector3.Distance(transform.position, position.position) > 5f)
                {
                    var direction = this.direction();
                    // Velocity is cleared so that only the per-tick root motion carries the body
                    // toward the anchor.
                    characterMotor.velocity = Vector3.zero;
                    characterMotor.rootMotion += direction * (this.moveSpeedStat * this.speed) * Time.fixedDeltaTime;
                    var vector = Util.Vector3XZToVector2XY(direction);
                    if (vector != Vector2.zero)
                    {
                        vector.Normalize();
                        Vector3 moveVector = new Vector3(vector.x, 0f, vector.y).normalized;
                        if (characterDirection)
                        {
                            characterDirection.moveVector = moveVector;
                        }
                    }
                }
                else
                {
                    if (isAttached && state != null)
                    {
                        state.setPos = true;
                    }
                    if (isAuthority)
                    {
                        if (!isAttached)
                        {
                            stateMachine.SetNextState(new AttachState());
                        }
                        outer.SetNextState(new UtilityEnd());
                    }
                }
            }
            else if (fixedAge >= 0.5f && isAuthority)
            {
                outer.SetNextState(new UtilityEnd());
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Set back on every exit, whichever branch ended the dash.
            behaviour.canExecute = true;
            // A dash during a ride never re-enters AttachState, so its snap and camera end here.
            if (isAttached && state != null)
            {
                state.setPos = true;
                CameraZoomIn();
            }
            GetModelAnimator().SetTrigger("attachOver");
        }

        /// <summary>
        /// Skill priority or higher can interrupt the dash.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }

    internal class UtilityEnd : YuumiState
    {
        /// <summary>
        /// Seconds spent here before the authority returns to the main state.
        /// </summary>
        private float duration = 0.5f;

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= duration && isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
