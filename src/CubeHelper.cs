using UnityEngine;

/// <summary>
/// One cube of a platform; its last cube sends a player on to a next platform too tall to reach.
/// </summary>
public class CubeHelper : MonoBehaviour
{
    private PlatformHelper _platformHelper;
    private bool _lastCube;

    public PlatformHelper PlatformHelper
    {
        get { return _platformHelper; }
        set { _platformHelper = value; }
    }

    public bool LastCube
    {
        get { return _lastCube; }
        set { _lastCube = value; }
    }

    void OnCollisionEnter(Collision collision)
    {
        var teleportHelper = collision.gameObject.GetComponent<TeleportHelper>();
        if (!LastCube || teleportHelper == null)
            return;

        if (PlatformHelper.CheckPlatformThree())
        {
            teleportHelper.RunTeleport(0, PlatformHelper.GetNextPlatformThreeIndex());
        }
    }
}
