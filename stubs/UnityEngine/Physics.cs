// Stands in for the Unity engine's physics: the host sets what the physics engine would measure
// (wheel rpm, velocities); the only ground is the flat plane y = 0.
namespace UnityEngine
{
	public enum RigidbodyInterpolation
	{
		None,
		Interpolate
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag;
		public Vector3 centerOfMass;
		public Vector3 inertiaTensor;
		public RigidbodyInterpolation interpolation;
	}

	public struct JointSpring
	{
		public float spring;
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public class WheelCollider : Component
	{
		public float radius;
		public float suspensionDistance;
		public Vector3 center;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve sidewaysFriction;
		public float motorTorque;
		public float brakeTorque;
		public float steerAngle;
		public float rpm;

		/// <summary>
		/// Unlike Unity, whose pose follows the suspension's compression and the wheel's spin, this
		/// stub gives the collider's centre turned only by the steer angle.
		/// </summary>
		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.TransformPoint(center);
			quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction * (1 / direction.magnitude);
			if (d.y >= 0 || origin.y < 0 || origin.y / -d.y > maxDistance) {
				return false;
			}
			hitInfo.point = origin + d * (origin.y / -d.y);
			return true;
		}
	}
}
