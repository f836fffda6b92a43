using UnityEngine;

public class SpawnPointHelper : MonoBehaviour {
    /// <summary>
    /// Marks a spawn point as taken; nothing here sets it.
    /// </summary>
    public bool IsUsed
    {
        set;
        get;
    }
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
