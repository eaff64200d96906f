// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies, joints, colliders and contacts.
// Nothing is simulated: a body only moves by its velocity at each fixed step, and contacts are
// passed on by the host's part.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularDrag;
		public float torque;

		// Keeps the sum of the torques added.
		public void AddTorque (float amount)
		{
			torque += amount;
		}
	}

	public struct JointMotor2D
	{
		public float motorSpeed;
		public float maxMotorTorque;
	}

	public class WheelJoint2D : Behaviour
	{
		public JointMotor2D motor { get; set; }
	}

	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
	}

	public class Collider2D : Behaviour
	{
		public PhysicsMaterial2D sharedMaterial;
		public bool isTrigger;
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
	}

	public class Collision2D
	{
		public Collision2D (GameObject other, Vector2 relativeVelocity)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
		}

		public GameObject gameObject { get; }
		public Vector2 relativeVelocity { get; }
	}
}
