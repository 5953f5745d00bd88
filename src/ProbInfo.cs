/// <summary>
/// One weighted table entry: id, item id, count and selection weight.
/// </summary>
public class ProbInfo
{
    public int id { get; set; }
    public int itemId { get; set; }
    public int count { get; set; }
    public int prob { get; set; }
}
