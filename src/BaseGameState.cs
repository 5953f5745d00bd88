/*
 * One state of a BaseStateService: entered and left by ChangeState, then given the frame update and
 * the application pause and quit events while it is current. Every step does nothing by default.
 */
using Loxodon.Framework.Contexts;

public abstract class BaseGameState
{
    protected ApplicationContext context
    {
        get { return Context.GetApplicationContext(); }
    }

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnApplicationPause(bool pauseStatus)
    {
    }

    public virtual void OnApplicationQuit()
    {
    }
}
