/*
 * Tracks whether the newbie guide is running and moves the player's GuideId through rows of the
 * guide table. CheckTutorial opens the "NewbieGuide" window on the Guide layer when the current
 * row's unlock level and scene match the player. finishTutorial clears the grid's click and drag
 * delegates and calls checkNext. checkNext then either advances to the next step and publishes
 * "ChangeTutotial", or moves GuideId to the next round and destroys the window.
 */
using UnityEngine;
using SharpCore.Messaging;
namespace ClientCore
{
    public class TutorialManager : TSingleton<TutorialManager>
    {
        /// <summary>
        /// Set true when a step is shown or advanced, and false by finishTutorial; the end-of-round
        /// branch of checkNext leaves it false.
        /// </summary>
        bool onTutorial = false;
        private TutorialManager()
        {

        }

        public bool isOnTutorial()
        {
            return onTutorial;
        }
        /// <summary>
        /// 完成引导，开启下一步
        /// </summary>
        public void finishTutorial()
        {
            onTutorial = false;
            GridManager.Instance().clickDeleaget = null;
            GridManager.Instance().dragDelegate = null;
            checkNext();
        }

        public void checkNext()
        {
            // Indexes the table directly, so GuideId must already be a row here; CheckTutorial is
            // the only method that checks ContainsRow.
            TableNewbieGuide guideinfo = TableDB.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
            // A next id of -1 ends the round: GuideId jumps to m_NextRound, and a later
            // CheckTutorial decides when that round starts.
            if (guideinfo.m_NextId != -1)
            {
                onTutorial = true;
                PlayerData.instance.GuideId = guideinfo.m_NextId;
                Messenger.Default.Publish<TutorialManager>("ChangeTutotial", this);
               
            }
            else
            {
                PlayerData.instance.GuideId = guideinfo.m_NextRound;
                TSingleton<UIManager>.Singleton.DestroyWindow("NewbieGuide", false);
            }
          
        }


        public void CheckTutorial()
        {
            int GuideId = PlayerData.instance.GuideId;
            if (TableDB.Singleton.NewbieGuideTable.ContainsRow(GuideId))
            {
                TableNewbieGuide guideinfo = TableDB.Singleton.NewbieGuideTable[GuideId];
                // Both early returns leave onTutorial unchanged and show no window, so the same
                // GuideId is tried again on the next call.
                if (guideinfo.m_UnlockLevel > GameRecord.User.level)
                {
                    return;
                }
                if ((int)Scene.Singleton.SceneType != guideinfo.m_Scene)
                {
                    return;
                }
                onTutorial = true;
                TSingleton<UIManager>.Singleton.ShowWindow("NewbieGuide", null, UILayer.Guide);
            }
          
        }
    }
}
