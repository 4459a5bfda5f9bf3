/// <summary>
/// Shapes for a Barrier; Scenes gives its level-one wall polygon.
/// </summary>
public enum Form
{
    circle,
    polygon
}
