/*
 * Keeps a character locked onto another body while it rides. AttachState places it at the
 * AttachBehaviour's attachment transform each tick and turns it to face the aim. It ends the ride
 * when the mount dies or disappears, when the anchor is gone, or when jump is pressed. Ending goes
 * through Detach, which tells the behaviour and, on the authority, switches the machine to Cancel.
 * Cancel detaches again, plays the detach sound and returns to the main state after 0.4 s.
 */
using EntityStates;
using RoR2;
using UnityEngine;

namespace Yuumi
{
    internal class AttachState : GenericCharacterMain
    {
        private AttachBehaviour behaviour;
        public bool setPos = true;
        private Transform position;

        public override void OnEnter()
        {
            base.OnEnter();
            AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Attach, gameObject);
            modelAnimator.SetBool("attached", true);
            modelAnimator.SetBool("isSprinting", false);
            modelAnimator.SetBool("isMoving", false);
            PlayAnimation("Gesture, Override", "Idle");
            behaviour = GetComponent<AttachBehaviour>();
            // Only a behaviour already marked attached supplies the anchor; otherwise position
            // stays null, and the first HandleMovements tick takes the Detach branch.
            if (behaviour && behaviour.isAttached)
            {
                behaviour.canExecute = true;
                position = behaviour.attachmentPosition;
                GameObject particle = UnityEngine.Object.Instantiate<GameObject>(Prefabs.AttachEffect, behaviour.AttachedBody.transform);
                particle.transform.localPosition = Vector3.zero;
                behaviour.aimRequest.Dispose();
            }
            // OnExit undoes the layer change and the hurtbox counter increment, so these lines and
            // OnExit must stay paired or the counter drifts.
            gameObject.layer = LayerIndex.fakeActor.intVal;
            characterBody.mainHurtBox.hurtBoxGroup.hurtBoxesDeactivatorCounter++;
        }

        /// <summary>
        /// Left empty so the base animation update does not run while riding; OnEnter has already
        /// set the animator flags.
        /// </summary>
        public override void UpdateAnimationParameters()
        { }

        /// <summary>
        /// Empty so jump input never makes the rider jump; HandleMovements reads it as the signal
        /// to detach.
        /// </summary>
        public override void ProcessJump()
        {
        }

        public override void HandleMovements()
        {
            // Velocity is zeroed every tick, so only the snap below decides where the rider sits.
            if (characterMotor) characterMotor.velocity = Vector3.zero;
            var vector = Util.Vector3XZToVector2XY(inputBank.aimDirection);
            if (vector != Vector2.zero)
            {
                vector.Normalize();
                Vector3 moveVector = new Vector3(vector.x, 0f, vector.y).normalized;
                if (characterDirection)
                {
                    characterDirection.moveVector = moveVector;
                }
            }

            // A dash clears setPos so this snap does not fight the dash's root motion, and the
            // snap runs only when the rider has moved off the anchor.
            if (position)
            {
                if (setPos && characterMotor && characterMotor.Motor && transform.position != position.position)
                {
                    characterMotor.Motor.SetPosition(position.position);
                }
            }
            else
            {
                Detach();
            }

            if (behaviour)
            {
                if (behaviour.AttachedBody)
                {
                    if (!behaviour.AttachedBody.healthComponent.alive)
                    {
                        Detach();
                    }
                    if (inputBank.jump.down)
                    {
                        Detach();
                    }
                }
                else
                {
                    Detach();
                }
            }
        }

        /// <summary>
        /// Reached from several checks in HandleMovements; only the authority moves the state
        /// machine on to Cancel.
        /// </summary>
        private void Detach()
        {
            behaviour.Detach();
            if (isAuthority)
            {
                outer.SetNextState(new Cancel());
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            GetModelAnimator().SetBool("attached", false);
            gameObject.layer = LayerIndex.defaultLayer.intVal;
            characterBody.mainHurtBox.hurtBoxGroup.hurtBoxesDeactivatorCounter--;
        }

        /// <summary>
        /// Only an interrupt of Vehicle priority or higher can replace this state.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Vehicle;
        }
    }

    internal class Cancel : YuumiState
    {
        public override void OnEnter()
        {
            base.OnEnter();
            Debug.LogWarning("cancel");
            AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Detach, gameObject);
            behaviour.Detach();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= 0.4f && isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Vehicle;
        }
    }
}
