// Stand-in for the kinematic character controller library: the motor's settings, and the two moves
// that src/ asks of it. The movement itself is done by RoR2.CharacterMotor.
using UnityEngine;

namespace KinematicCharacterController
{
    public enum RigidbodyInteractionType
    {
        None
    }

    public enum StepHandlingMethod
    {
        None
    }

    public class KinematicCharacterMotor : MonoBehaviour
    {
        public MonoBehaviour CharacterController;
        public CapsuleCollider Capsule;
        public Rigidbody Rigidbody;
        public bool DetectDiscreteCollisions, PreventSnappingOnLedges, PreserveAttachedRigidbodyMomentum, HasPlanarConstraint;
        public bool LedgeHandling, InteractiveRigidbodyHandling, SafeMovement;
        public float GroundDetectionExtraDistance, MaxStepHeight, MinRequiredStepDepth, MaxStableSlopeAngle, MaxStableDistanceFromLedge, MaxStableDenivelationAngle;
        public RigidbodyInteractionType RigidbodyInteractionType;
        public Vector3 PlanarConstraintAxis;
        public StepHandlingMethod StepHandling;
        internal bool ungroundRequested;

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void ForceUnground()
        {
            ungroundRequested = true;
        }
    }
}
