/// <summary>
/// Characters-table ids of the leading actors, as MapObject instanceIds.
/// </summary>
public enum TableList
{
    Maria = 1,
}
