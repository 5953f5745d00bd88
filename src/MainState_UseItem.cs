/*
 * On each update where the board is stable and an item is assigned, calls that item's onItemUsed.
 * Nothing here clears item or leaves the state, so the call repeats on every stable frame.
 */
using ClientCore;
public class MainState_UseItem : State<LogicMain>
{
    public BaseItem item { get; set; }
    private static MainState_UseItem _instance;
    public static MainState_UseItem instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new MainState_UseItem();
            }
            return _instance;
        }
    }

    protected override void OnUpdate(LogicMain entityType)
    {
        base.OnUpdate(entityType);
        if(GridManager.instance.IsAllPieceStable() && item != null)
        {
            item.onItemUsed();
        }
        
    }
}
