/*
 * Heal counterpart of Secondary. It sets the zoom buff for SecondaryBuff, shows a heal effect on
 * the ally or on Yuumi, and on the server heals that body for 20% of its full health.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace Yuumi
{
    internal class SecondaryAlt : SecondaryBuff
    {
        public override void OnEnter()
        {
            buff = Prefabs.zoom;
            base.OnEnter();
            Transform attachedTransform = null;
            if (attachedBody)
            {
                attachedTransform = attachedBody.transform;
            }
            else
            {
                attachedTransform = transform;
            }
            // Here the effect is parented first and then zeroed locally, so it sits at the target
            // transform's origin, not at its core position.
            var activationEffect = Object.Instantiate(Prefabs.yuumiHealEffect, attachedTransform.position, Quaternion.identity, null);
            activationEffect.transform.SetParent(attachedTransform);
            activationEffect.transform.localPosition = Vector3.zero;
            Object.Destroy(activationEffect, 2f);

            float healAmount = healthComponent.fullHealth * 0.2f;
            if (NetworkServer.active)
            {
                if (attachedBody)
                {
                    // The amount is 20% of the healed body's own full health, so 400 heals 80. The
                    // third argument passes nonRegen as true in both branches.
                    attachedBody.healthComponent.Heal(attachedBody.healthComponent.fullHealth * 0.2f, default, true);
                }
                else
                {
                    healthComponent.Heal(healAmount, default, true);
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
