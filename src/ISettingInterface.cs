/// <summary>
/// Format produces a string that Parse consumes, so settings can round-trip through text; Clear
/// takes no input.
/// </summary>
public interface ISettingInterface
{
    void Clear();
    string Format();
    void Parse(string s);
}
