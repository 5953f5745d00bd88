/// <summary>
/// Request kinds numbered implicitly, from Test at 0 through GameOption at 10.
/// </summary>
public enum GameRequestType
{
     Test
    ,SaveData
    ,SendLife
    ,CheckGiveLife
    ,CheckRequestLife
    ,RequestLife
    ,Login
    ,TakeLife
    ,UseGiftCode
    ,EnableGiftCode
    ,GameOption
}
