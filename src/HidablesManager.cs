using System.Collections.Generic;
using UnityEngine;

public class HidablesManager : MonoBehaviour
{
    private static HidablesManager _Instance;

    /// <summary>
    /// The hidables manager of the scene, looked up again once the one found is destroyed.
    /// </summary>
    public static HidablesManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<HidablesManager>();
            }

            return _Instance;
        }
    }

    /// <summary>
    /// The hiding-spot prefabs; each is named like the hidable tile it replaces.
    /// </summary>
    public GameObject[] HidingSpotPrefabs;

    /// <summary>
    /// Hidable tile name to its hiding-spot prefab.
    /// </summary>
    public Dictionary<string, HidableMetadata> HidableGameObjects { get; } = new Dictionary<string, HidableMetadata>();

    private void Awake()
    {
        foreach (var prefab in HidingSpotPrefabs)
        {
            HidableGameObjects[prefab.name] = new HidableMetadata { Controller = prefab.GetComponent<HidableController>(), GameObject = prefab };
        }
    }
}
