/*
 * Offers a 30-minute infinite-stamina purchase: the buy button stores the end time as a string,
 * flags stamina as infinite, saves and closes, and only that path makes OnHide show the main
 * panel.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UIPhysicsBox : BaseWindow
{
    public Button buyButton;
	
	private int _chooseCount;
	
    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        BindBuyPiggyEvent();
	    _chooseCount = 0;
    }

    private void BindBuyPiggyEvent()
    {
        // Clearing first keeps repeated OnShow calls from stacking handlers.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(delegate
        {
            GameRecord.User.myTime = System.DateTime.Now.AddMinutes(30).ToString();
            GameRecord.User.staminaIsInfinite = 1;       
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            CloseWindow();
        });
    }
	
	public void CloseWindow()
	{
		_chooseCount = 1;
		Close();
	}
	 
	 protected override void OnHide()
	 {
	 	base.OnHide();
	 	if (_chooseCount == 1)
	 	{
	 		if (MainPanelControl.instance != null)	    
            {
                MainPanelControl.instance.ShowWindow();
            }
	 	}
	 }
}
