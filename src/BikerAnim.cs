using UnityEngine;
public class BikerAnim : MonoBehaviour
{
	public static BikerAnim ba;
	private Vector3 seatPosition;
	private Quaternion seatRotation;

	public void Start()
	{
		ba = this;
		// The rider's pose on the seat, which resetbiker puts the rider back on.
		seatPosition = transform.localPosition;
		seatRotation = transform.localRotation;
	}

	public void resetbiker()
	{
		transform.localPosition = seatPosition;
		transform.localRotation = seatRotation;
	}
}
