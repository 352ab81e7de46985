/// <summary>
/// Immutable pair of a sorting order and a sorting layer name for a renderer.
/// </summary>
public class RendererSortingData
{
    public readonly int Order;
    public readonly string LayerName;

    public RendererSortingData(int order, string layerName)
    {
        Order = order;
        LayerName = layerName;
    }
}
