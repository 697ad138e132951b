/// <summary>
/// The axis along which DepthSorter orders renderers.
/// </summary>
public enum SortingAxis
{
    X,
    Y
}
