/// <summary>
/// Characters-table ids of the story characters that cutscene items test (ActorTrackGroup.ActorID).
/// </summary>
public enum CharactorList
{
    Bran = 39,
}
