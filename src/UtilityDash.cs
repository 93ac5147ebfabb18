/*
 * Short dash state. On the server it ejects the body from any vehicle, it hops if airborne, and
 * then it pushes the character along its move input or its facing, using an eased speed curve over
 * 0.25 seconds before returning to main.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace Yuumi
{
    internal class UtilityDash : YuumiState
    {
        public float duration = 0.25f;
        private Vector3 direction;
        /// <summary>
        /// The curve rises smoothly from 0 at the start of the dash to 1 at its end.
        /// </summary>
        private AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        private float speed = 12f;

        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation("FullBody, Override", "Attach", "Utility", duration);
            var body = GetComponent<CharacterBody>();
            if (body && body.currentVehicle && NetworkServer.active)
            {
                body.currentVehicle.EjectPassenger();
            }
            if (!isGrounded)
            {
                SmallHop(characterMotor, 5f);
            }
            AkSoundEngine.PostEvent(Sounds.Play_Yuumi_Attach_Cast, gameObject);
            // With no move input, the dash follows the current facing direction.
            direction = (inputBank.moveVector == Vector3.zero ? characterDirection.forward : inputBank.moveVector).normalized;
            EffectManager.SimpleMuzzleFlash(Prefabs.DashTrailEffectQuick, gameObject, "neck", false);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Sprinting is forced on every tick while the dash lasts.
            characterBody.isSprinting = true;
            if (characterMotor && characterDirection)
            {
                // Movement per tick is move speed times the curve value times 12 times the tick
                // length. At move speed 7 with the curve at 0.5, a 0.02 s tick moves about 7 x 6 x
                // 0.02 = 0.84 units.
                float curveSpeed = curve.Evaluate(fixedAge / duration) * speed;
                characterMotor.rootMotion += direction * (moveSpeedStat * curveSpeed * Time.fixedDeltaTime);
            }
            if (fixedAge >= duration && isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // Sets the dashSkip trigger on the model animator as the dash ends.
            GetModelAnimator().SetTrigger("dashSkip");
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
