using UnityEngine;

/// <summary>
/// A hiding-spot prefab and its controller, registered under the name of its tile.
/// </summary>
public class HidableMetadata
{
    public HidableController Controller { get; set; }
    public GameObject GameObject { get; set; }
}
