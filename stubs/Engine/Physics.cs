// Stand-in for the engine's physics components and types. Physics is not simulated: rigidbodies,
// colliders and wheel colliders only keep the values the game and the host give them. The core's
// trigger check uses BoxCollider.Contains; the host sets wheel contacts with SetGroundHit.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public Vector3 centerOfMass;
		public bool freezeRotation;
		public float mass = 1;

		// Forces are accepted and dropped: nothing moves the body but the host.
		public void AddRelativeForce(Vector3 force) { }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { }
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
	}

	public class Collider : Component
	{
		public bool isTrigger;
		private PhysicMaterial physicMaterial;

		// As in the engine, a collider without a material reads as the default one.
		public PhysicMaterial material
		{
			get
			{
				if (physicMaterial == null) physicMaterial = new PhysicMaterial();
				return physicMaterial;
			}
			set { physicMaterial = value; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// True when worldPoint lies inside the box, given by center and size in this collider's
		// transform space.
		public bool Contains(Vector3 worldPoint)
		{
			Vector3 p = transform.InverseTransformPoint(worldPoint) - center;
			return System.Math.Abs(p.x) <= size.x / 2 && System.Math.Abs(p.y) <= size.y / 2 && System.Math.Abs(p.z) <= size.z / 2;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public struct JointSpring
	{
		public float spring;
		public float damper;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip;
		public float extremumValue;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float forwardSlip;
		public float sidewaysSlip;
		public Collider collider;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve forwardFriction;
		public WheelFrictionCurve sidewaysFriction;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public float rpm;
		private bool grounded;
		private WheelHit groundHit;

		public bool isGrounded { get { return grounded; } }

		// The contact the host last set; false (and an empty hit) while in the air.
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = grounded ? groundHit : new WheelHit();
			return grounded;
		}

		// Host side: puts the wheel on the ground (with this contact) or in the air.
		public void SetGroundHit(bool grounded, WheelHit hit)
		{
			this.grounded = grounded;
			groundHit = hit;
		}
	}
}
