/*
 * Two-press window for the game's social page. The first press opens the page, marks the user as
 * following and relabels the button Receive. The next press hides the main panel's shortcut and
 * closes the window, and OnHide then opens the reward window. Either press saves the user record.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class UIToFaceBook : BaseWindow
    {
        public Text buttonText;
        private string FBUrl = "https://www.facebook.com/norremex.puzzlegames"; 

        private int _chooseCount;
        protected override void OnShow(params object[] param)
        {
            base.OnShow(param);
            InitText();
            // Reset on every show, so closing the window any other way grants nothing.
            _chooseCount = 0;
        }

        private void InitText()
        {
            if (GameRecord.User.IsFollowToFb == true)
            {
                buttonText.text = "Receive";
                
            }
            else
            {
                buttonText.text = "Follow";
            }
        }

        public void ToFB()
        {
            if (GameRecord.User.IsFollowToFb)
            {

                _chooseCount = 1;
                GameRecord.User.IsOpenFaceBook = false;
                if (MainPanelControl.instance != null)
                {
                    MainPanelControl.instance.facebookButton.SetActive(false);
                }
                Close();
            }
            else
            {
                Application.OpenURL(FBUrl);
                GameRecord.User.IsFollowToFb = true;
                InitText();
            }

            GameRecord.Singleton.SaveUser(true);
        }
        protected override void OnHide()
        {
            base.OnHide();
            if (_chooseCount == 1)
            {
                // Only reached after the Receive press. It opens the reward window with 500 and
                // the LoginFB currency type.
                UIManager.Singleton.ShowWindow("GetProfits", new object[] { 500, false, RewardType.None, 0, CurrencyType.LoginFB }, UILayer.Popup, null, true);
            }
        }
    }
