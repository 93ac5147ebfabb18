/*
 * Barrier skill. It sets the zoomies buff before SecondaryBuff.OnEnter applies it, then shows a
 * shield effect on the ally or on Yuumi. On the server it grants a barrier worth 20% of that
 * body's full health.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace Yuumi
{
    internal class Secondary : SecondaryBuff
    {
        public override void OnEnter()
        {
            // Must be assigned before base.OnEnter, which reads buff when it adds the timed buff.
            buff = Prefabs.zoomies;
            base.OnEnter();
            Transform attachedTransform = null;
            Vector3 corePosition = Vector3.zero;
     
            if (attachedBody)
            {
                attachedTransform = attachedBody.transform;
                corePosition = attachedBody.corePosition;
            }
            else
            {
                attachedTransform = transform;
                corePosition = characterBody.corePosition;
            }
            // Because the effect has no parent yet, setting localPosition moves it in world space
            // to the core position. SetParent then keeps that world position while the effect
            // follows the target.
            var activationEffect = Object.Instantiate(Prefabs.yuumiShieldEffect, attachedTransform.position, Quaternion.identity, null);
            activationEffect.transform.localPosition = corePosition;
            activationEffect.transform.SetParent(attachedTransform);
            Object.Destroy(activationEffect, 2f);

            // shieldAmount is based on Yuumi's own full health and only the unattached branch uses
            // it. The attached branch uses 20% of the ally's full health, so 500 gives a barrier
            // of 100.
            float shieldAmount = healthComponent.fullHealth * 0.2f;
            if (NetworkServer.active)
            {  
                if (attachedBody)
                {
                    attachedBody.healthComponent.AddBarrier(attachedBody.healthComponent.fullHealth * 0.2f);
                }
                else
                {
                    healthComponent.AddBarrier(shieldAmount);
                }
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }
}
