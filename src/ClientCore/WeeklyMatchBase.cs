/*
 * Weekly match base class: every hook is an empty virtual method, getScore returns 0 and both
 * finish checks return false, so a subclass overrides only what it needs.
 */
namespace ClientCore
{
    /// <summary>
    /// 获取比赛分数接口
    /// </summary>
    public class WeeklyMatchBase
    {
        public WeeklyMatchBase()
        {
        }
        public virtual void afterGameInit()
        {
        }

        public virtual int getScore()
        {
            return 0;
        }

        public virtual bool isLevelFinish()
        {
            return false;
        }

        public virtual bool isWeeklyFinish()
        {
            return false;
        }

        public virtual void onIdleState()
        {
        }

        public virtual void onTargetFinished()
        {
        }
    }
}
