/// <summary>
/// Offsets added to a table id to get the MapObject instanceId of its map placeholder.
/// </summary>
public enum MapType
{
    Building = 100,
}
