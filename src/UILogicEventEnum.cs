/// <summary>
/// UI update event kinds with explicit values 0 to 11, so each keeps its number regardless of
/// order. WEEK_MATCH, at 10, is the only entry without a description.
/// </summary>
public enum UILogicEventEnum
{
    STEP = 0, // 步数变化
    SCORE = 1, // 进度条变化
    ORDER = 2, // 目标变化
    ACCOUNT = 3, // 账户变化
    IMAGE_TOP = 4, // top图变化
    IMAGE_BOTTOM = 5, // bottom图变化
    ITEM_ENABLE = 6, // 技能按钮状态变化
    ROUND = 7, // 第几次摇卡
    TARGET_FINISH = 8, //targetFINISH
    ITEM_USE = 9, //item使用
    WEEK_MATCH = 10,
    UPDATE_ENGREY = 11, //体力条进度
}
