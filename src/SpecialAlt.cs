/*
 * Ultimate variant with five slowing waves at 2.8 times damage and no turning during the cast.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Yuumi
{
    internal class SpecialAlt : Special
    {
        /// <summary>
        /// The empty override keeps every wave on the direction captured in OnEnter.
        /// </summary>
        protected override void UpdateDirection()
        {
        }

        public override void OnEnter()
        {
            // Set before base.OnEnter so that the first Fire already uses them.
            waveCount = 5;
            damageType = DamageType.SlowOnHit;
            damageCoefficient = 2.8f;
            base.OnEnter();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
