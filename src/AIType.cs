/// <summary>
/// Five character kinds with explicit values 0 to 4, so stored integers keep their meaning if
/// entries are reordered.
/// </summary>
public enum AIType
{
    Customer = 0,
    Waitress = 1,
    Dog = 2,
    Pedestrian = 3,
    Cook = 4,

}
