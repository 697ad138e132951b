/// <summary>
/// The point of a renderer that DepthSorter sorts by.
/// </summary>
public enum SortingOrigin
{
    Bottom,
    Top,
    Left,
    Right,
    /// <summary>The transform's own position rather than the renderer bounds.</summary>
    Pivot
}
