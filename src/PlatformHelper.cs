/*
 * Builds one platform as a grid of coloured cube prefabs under this object and spawns each cube on
 * all clients. Columns run along local z, one per unit of Widht, and rows run up local y, one per
 * unit of Height. Only the top cube of the far column is marked LastCube. For example, h 2 and w 3
 * give six cubes, and the last one sits at (0, 1, 2). Other methods find the next platform through
 * the MapHelper on the main camera and compare heights with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class PlatformHelper : NetworkBehaviour
{
    private string _name;
    private int _width;
    private int _height;

    private List<GameObject> _allCube = new List<GameObject>();
    public EnumColorType ColorType = EnumColorType.Null;

    private PlatformHelper(int w, int h, string n, EnumColorType EColorType )
    {
        ColorType = EColorType;
        Widht = w;
        Height = h;
        Name = n;
    }

    /// <summary>
    /// properties
    /// </summary>
    public int Widht
    {
        // Values below 1 are stored as 0, so the loops in GeneratePlatform build nothing for them.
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
    public string Name
    {
        // A null name is replaced with "Null name", so Name never returns null.
        set
        {
            if (value != null)
            {
                _name = value;
            }
            else
            {
                _name = "Null name";
            }
        }
        get
        {
            return _name;
        } 
    }
    public List<GameObject> AllCube
    {
        set
        {
            _allCube = value;
        }

        get
        {
            return _allCube;
        }
    }

    /// <summary>
    /// Starts a new cube list each time, so a second call stops tracking the cubes made by the
    /// first call without removing them.
    /// </summary>
    public void GeneratePlatform(int h, int w,EnumColorType eColorType, string n)
    {
        _allCube = new List<GameObject>();
        ColorType = eColorType;
        Widht = w;
        Height = h;
        Name = n;

        for (int x = 0; x < Widht; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                // The prefab path is "Cube" followed by the enum value's name, so each colour
                // needs its own cube prefab under Resources.
                var go = Instantiate(Resources.Load("Cube" + eColorType)) as GameObject;
                if(go == null)
                {
                    Debug.LogError("PlatformHelper + Resources.Load" + eColorType + " Null");
                }

                go.transform.parent = transform;

                // Cubes are placed one unit apart: x steps along local z and y steps up.
                go.transform.localPosition = new Vector3(0, y, x);

                var cubeHelper = go.GetComponent<CubeHelper>();
                cubeHelper.PlatformHelper = this;
                bool lastCube = false;

                // Only one cube, at the last column and top row, gets this flag.
                if (y == Height - 1 && x == Widht - 1)
                {
                    lastCube = true;
                }

                cubeHelper.LastCube = lastCube;
                AllCube.Add(go);

                // spawn the cube on all clients
                NetworkServer.Spawn(go);
            }
        }
    }

    /// <summary>
    /// True only when the next platform is at least three taller. At height 2, a next height of 5
    /// gives true and a next height of 4 gives false. The last platform has no next one, so it
    /// gives false.
    /// </summary>
    public bool CheckPlatformThree()
    {
        PlatformHelper nextPlatform = GetNextPlatformThree();
        if (nextPlatform == null)
        {
            return false;
        }
        if(nextPlatform.Height - Height >= 3)
        {
            return true;
        }
        return false;
    }

    public PlatformHelper GetNextPlatformThree()
    {
        // Depends on a MapHelper component on the main camera's object.
        MapHelper map = Camera.main.GetComponent<MapHelper>();
        var i = map.PlatformHelperList.IndexOf(this);
        // When this platform is last in the list, there is no next one, and null is returned.
        if(map.PlatformHelperList.Count <= i + 1)
        {
            return null;
        }
        return map.PlatformHelperList[i + 1];
    }

    /// <summary>
    /// Gives this platform's index plus one, or -1 when it has no next platform, as long as the
    /// list holds no null entry.
    /// </summary>
    public int GetNextPlatformThreeIndex()
    {
        MapHelper map = Camera.main.GetComponent<MapHelper>();
        return map.PlatformHelperList.IndexOf(GetNextPlatformThree());
    }
}
