/*
 * UI layers, as stored in UIConfig.txt's layer column. UIManager makes one root per value in this
 * order, so later layers draw above earlier ones; the background mask sits just under the popups.
 */
namespace ClientCore
{
    public enum UILayer
    {
        HUD = 1,
        Effect = 2,
        Mask = 3,
        Popup = 4,
        Notice = 5,
        Guide = 6,
        Loading = 7,
        AdTest = 8,
    }
}
