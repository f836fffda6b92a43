using UnityEngine;

public class NetworkSpaceshipBullet : MonoBehaviour {

    public Vector3 originalDirection;
    public NetworkBob owner;

    void Start ()
    {
		// destroy this bullet after 3 seconds
		Destroy(gameObject, 3f);

		// accelerate this bullet in the correct direction and face it that way
		GetComponent<Rigidbody>().velocity = originalDirection * 200f;
		// Velocity is the direction times 200, so a unit-length direction gives 200 units per
		// second and a longer one moves faster.
		transform.forward = originalDirection;
	}

    // if the bullet hits anything, destroy it
    void OnCollisionEnter()
    {
        Destroy(gameObject);
    }
}
