/*
 * Base for the character's skill states. OnEnter caches the AttachBehaviour and its mounted body.
 * The camera helpers store their aim request on that behaviour, so another state can dispose of
 * it.
 */
using EntityStates;
using RoR2;

namespace Yuumi
{
    internal class YuumiState : BaseSkillState
    {
        public AttachBehaviour behaviour;
        public CharacterBody attachedBody;

        public void CameraZoomOut()
        {
            if (cameraTargetParams)
            {
                this.behaviour.aimRequest = cameraTargetParams.RequestAimType(CameraTargetParams.AimType.Aura);
            }
        }
        public void CameraZoomIn()
        {
            if (cameraTargetParams)
            {
                this.behaviour.aimRequest.Dispose();
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            this.behaviour = GetComponent<AttachBehaviour>();
            this.attachedBody = behaviour.AttachedBody;
        }
    }
}
