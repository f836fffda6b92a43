/*
 * Moves the local player's object onto a chosen platform, then pauses its physics for half a
 * second. RunTeleport checks ownership, the IsStarted flag and the platform index. It then
 * disables the child colliders, sets Freez on the NetworkBob and repositions the object. The
 * WaitStop coroutine later restores the colliders, rotation and flags. IsStarted rejects further
 * teleports until that coroutine finishes.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TeleportHelper : NetworkBehaviour
{
    private NetworkBob _targetBob;
    private bool _isStarted;
    private float _speed = 8f;
    

	// Use this for initialization
	void Start ()
    {
        // RunTeleport and WaitStop both dereference TargetBob, so the NetworkBob must be on this
        // same object.
        this.TargetBob = GetComponent<NetworkBob>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public NetworkBob TargetBob
    {
        get { return _targetBob; }
        set { _targetBob = value; }
    }

    public bool IsStarted
    {
        get { return _isStarted; }
        set { _isStarted = value; }
    }

    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public void RunTeleport(int i, int platformIndex)
    {
        Debug.Log("Call ------ RunTeleport");
        if (!isLocalPlayer)
            return;

        if(IsStarted)
            return;
        // Only the server fills the platform list, so an unknown platform starts no teleport.
        var mapHelper = Camera.main.GetComponent<MapHelper>();
        if (platformIndex < 0 || platformIndex >= mapHelper.PlatformHelperList.Count)
            return;
        // This is set before any other work, so calls during the half-second wait return at the
        // check above.
        IsStarted = true;

        foreach (var item in GetComponentsInChildren<Collider>())
        {
            item.enabled = false;
        }
        
        TargetBob.Freez = true;
        Debug.Log("Call ------ RunTeleport TargetBob.Freez");
        // The target is the platform's first cube, raised 3 and shifted along z by i. For example,
        // a cube at (5,0,2) with i = 1 gives (5,3,3).
        var newPosition = mapHelper.PlatformHelperList[platformIndex].AllCube.FirstOrDefault().transform.position;
        newPosition.y += 3;
        newPosition.z += i;
        Debug.Log("Call ------ RunTeleport TargetBob.Freez newPosition = " + newPosition);
        transform.position = newPosition;

        StartCoroutine(WaitStop());
    }

    private IEnumerator WaitStop()
    {
        // The colliders and Freez stay in the teleport state for this fixed delay. Resetting the
        // rotation clears any tilt.
        yield return new WaitForSeconds(0.5f);
        foreach (var item in GetComponentsInChildren<Collider>())
        {
            item.enabled = true;
        }
        transform.rotation = Quaternion.identity;
        Debug.Log("Call ------ IsStarted = " + IsStarted);
        // This is cleared near the end, so a new teleport cannot begin until the colliders and
        // rotation are restored.
        IsStarted = false;
        TargetBob.Freez = false;
    }
}
