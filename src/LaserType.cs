/// <summary>
/// Laser firing kinds; level 2 in Scenes has one laser of each.
/// </summary>
public enum LaserType
{
    continuous,
    subsection
}
