/*
 * On the server, builds a row of platforms from a list of models, spawns them to all clients and
 * then puts an end marker above the last platform. Awake fills GModel from GetMapParentModel and
 * copies StartPoint into Offset. Start then runs GenerateMap, which puts each platform at Offset
 * and moves Offset along z by that platform's width. With StartPoint at the origin and widths 3
 * then 5, the platforms sit at z 0 and z 3, and Offset ends at z 8. PlatformHelper reads
 * PlatformHelperList, in build order, to find neighbours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class MapHelper : NetworkBehaviour
{
    private int _mapSize;
    public Vector3 StartPoint;
    private Vector3 Offset;

    public GenerateModel GModel;

    public List<PlatformHelper> PlatformHelperList = new List<PlatformHelper>();

    private GameObject _endPoint;

    /// <summary>
    /// Zero or negative values are stored as 0, so MapSize is never negative.
    /// </summary>
    public int MapSize
    {
        set
        {
            if (value > 0)
            {
                _mapSize = value;
            }
            else
            {
                _mapSize = 0;
            }
        }
        get
        {
            return _mapSize;
        }
    }

    public GameObject EndPoint
    {
        set
        {
            _endPoint = value;
        }

        get
        {
            return _endPoint;
        }
    }

    void Awake()
    {
        GetMapParentModel getMapParentModel = new GetMapParentModel();
        // Vector3 is a struct, so this copies StartPoint; StartPoint must be set before Awake, and
        // later changes to it do not move the map.
        Offset = StartPoint;
        GModel = new GenerateModel();

        GModel.MapParentModelLiust = new List<MapParentModel>();
        GModel.MapParentModelLiust.AddRange(getMapParentModel.GetMPM());
    }

    void Start ()
    {
        // Clients skip building and receive the platforms and end marker through
        // NetworkServer.Spawn.
        if (isServer == false)
        {
            return;
        }
        GenerateMap();
        // Needs at least one built platform with at least one cube, because Last throws on an
        // empty sequence.
        var lastPlatform = PlatformHelperList.Last();
        // The last cube added is the top cube of the far column, so the marker stands one unit
        // above the platform's far top corner.
        Vector3 endPos = lastPlatform.AllCube.Last().transform.position;
        endPos.y += 1;

        EndPoint = Instantiate(Resources.Load("EndPoint"), endPos, Quaternion.identity) as GameObject;
        NetworkServer.Spawn(EndPoint);
    }

    [Server]
    private void GenerateMap()
    { 
        GameObject go = null;
        foreach (var item in GModel.MapParentModelLiust)
        {
            // Null models are skipped with a warning and do not move Offset.
            if (item != null)
            {
                go = Instantiate(Resources.Load("Platform")) as GameObject;
                if (go == null)
                {
                    Debug.LogError("MapHelper + Platform Null");
                }
                go.transform.position = Offset;
                go.GetComponent<PlatformHelper>().GeneratePlatform(item.Height, item.Widht, item.ColorType," platform");
                PlatformHelperList.Add(go.GetComponent<PlatformHelper>());
                Offset += new Vector3(0, 0, item.Widht);

                NetworkServer.Spawn(go);
            }
            else
            {
                Debug.LogWarning("MapHelper PrefabModel == Null ");
            }
        }
    }
}

/// <summary>
/// Size and colour of one platform; Widht and Height clamp values below 1 to 0.
/// </summary>
public class MapParentModel
{
    public EnumColorType ColorType = EnumColorType.Null;
    private int _width;
    private int _height;

    public MapParentModel(int w, int h, EnumColorType EColorType)
    {
        ColorType = EColorType;
        Widht = w;
        Height = h;
    }

    public int Widht
    {
        set
        {
            if (value > 0)
            {
                _width = value;
            }
            else
            {
                _width = 0;
            }
        }
        get
        {
            return _width;
        }
    }
    public int Height
    {
        set
        {
            if (value > 0)
            {
                _height = value;
            }
            else
            {
                _height = 0;
            }
        }
        get
        {
            return _height;
        }
    }
}
