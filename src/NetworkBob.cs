using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The player: as the local player and not frozen, moves from the input axes and fires bullets.
/// </summary>
public class NetworkBob : NetworkBehaviour
{
    private bool _freez;
    private float _speed = 5f;

	// Update is called once per frame
	void Update ()
    {
        if (!isLocalPlayer || Freez)
            return;

        var move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        transform.position += move * _speed * Time.deltaTime;

        if (Input.GetButtonDown("Fire1"))
            CmdFire();
	}

    public bool Freez
    {
        get { return _freez; }
        set { _freez = value; }
    }

    [Command]
    private void CmdFire()
    {
        var bullet = Instantiate(Resources.Load("Bullet"), transform.position + transform.forward, Quaternion.identity) as GameObject;
        var spaceshipBullet = bullet.GetComponent<NetworkSpaceshipBullet>();
        spaceshipBullet.originalDirection = transform.forward;
        spaceshipBullet.owner = this;
        NetworkServer.Spawn(bullet);
    }
}
