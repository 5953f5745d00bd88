/*
 * Runs a chain of board mechanics in a fixed order and resumes each frame where it stopped. Each
 * stage starts its GridManager check once, guarded by a flag held on another state's singleton.
 * While that stage's movement or animation reports busy, the update returns early, so the later
 * stages wait. The order is trees, cooms, bees, honey pot, flip doors, grid obstacles, chocolate,
 * jelly machine, mouse, crystal ball and digital bombs. The machine moves to MainState_Idle once
 * all pieces are stable and no piece is tweening.
 */
using UnityEngine;
using ClientCore;
public class MainState_CheckOthers : State<LogicMain>
{
    public static MainState_CheckOthers instance;
    public MainState_CheckOthers() { }       

    public static MainState_CheckOthers Instance()
    {
        if(instance == null)
        {
            instance = new MainState_CheckOthers();
        }
        return instance;
    }

    protected override void OnUpdate(LogicMain Entity)
    {
        // These flags are set to true here and never cleared in this class, so each check runs
        // only once per reset of its flag, however many frames the sequence takes.
        if(!MainState_CheckDye.Instance().haveChecked)
        {
            MainState_CheckDye.Instance().haveChecked = true;
            GridManager.Instance().checkTrees();
        }
        // While IsTreeFly is true, every frame ends here; the flag above keeps checkTrees from
        // being called again meanwhile.
        if(GridManager.Instance().IsTreeFly())
        {
            return;
        }

        if(!MainState_CheckCoom.Instance().haveChecked)
        {
            MainState_CheckCoom.Instance().haveChecked = true;
            GridManager.Instance().checkCooms();
        }

        if(GridManager.Instance().IsJumpCooms())
        {
            return;
        }

        // Bee jumping and bee splitting have separate flags and both start in the same frame,
        // before the wait on IsJumpBees.
        if(!MainState_CheckBees.Instance().haveCheck)
        {
            MainState_CheckBees.Instance().haveCheck = true;
            GridManager.Instance().checkBeesJump();
        }
        if(!MainState_CheckBees.Instance().haveSplit)
        {
            MainState_CheckBees.Instance().haveSplit = true;
            GridManager.Instance().beesManager.SplitCoom();
        }
        if(GridManager.Instance().IsJumpBees())
        {
            return;
        }

        // Split and second-phase bee activity also hold back every later stage.
        if(GridManager.Instance().beesManager.isBeesSplit)
        {
            return;
        }
        if(GridManager.Instance().beesManager.isBeesSecond)
        {
            return;
        }

        if(!MainState_CheckHoneyPot.Instance().haveCheck)
        {
            MainState_CheckHoneyPot.Instance().haveCheck = true;
            GridManager.Instance().checkHoneyPot();
        }

        if(GridManager.Instance().IsHoneyPotFly())
        {
            return;
        }

        // This flag is set, but no GridManager call or wait goes with it here.
        if(!MainState_CheckDaGongJi.Instance().haveCheck)
        {
            MainState_CheckDaGongJi.Instance().haveCheck = true;
        }

        
        if(!MainState_CheckFlipDoor.Instance().hasChanged)
        {
            MainState_CheckFlipDoor.Instance().hasChanged = true;
            GridManager.Instance().CheckFlipDoor();
            
        }

        if(GridManager.Instance().IsDoor())
        {
            return;
        }

        if(!MainState_CheckGridObstacle.Instance().hasChanged)
        {
            MainState_CheckGridObstacle.Instance().hasChanged = true;
            GridManager.Instance().CheckGridObstacle();
        }
        

        if(GridManager.Instance().IsGridMove())
        {
            return;
        }


        if(!MainState_CheckChocolate.Instance().haveChecked)
        {
            MainState_CheckChocolate.Instance().haveChecked = true;
            // Both results are discarded; only isBlackChoc decides whether to wait.
            bool ret = GridManager.Instance().chocManager.checkBlackChoc();
            bool ret2 = GridManager.Instance().chocManager.checkWhiteChoc();
        }

        if(GridManager.Instance().chocManager.isBlackChoc)
        {
            return;
        }

        if(!MainState_CheckJellyMachine.Instance().hasChecked)
        {
            MainState_CheckJellyMachine.Instance().hasChecked = true;
            GridManager.Instance().checkJellyMachine();
            GridManager.Instance().jellyManager.CreateBlackchoc();
        }

        if(GridManager.Instance().IsCreateChoc())
        {
            return;
        }

        if(!MainState_CheckMouse.Instance().haveCheck)
        {
            MainState_CheckMouse.Instance().haveCheck = true;
            GridManager.Instance().HideMouseSpriet();
            GridManager.Instance().checkMouseJump();
        }
        if(GridManager.Instance().IsJumpMouse())
        {
            return;
        }

        // Unlike the earlier stages, this check also needs a stable, non-tweening board. Until
        // then the flag stays unset, and the check is retried on later frames.
        if(!MainState_CheckCrystalBall.Instance().haveChecked && gridManager.IsAllPieceStable() && gridManager.isAllPieceStopTweening())
        {
            MainState_CheckCrystalBall.Instance().haveChecked = true;
            GridManager.Instance().checkCrystalBall();
        }

        if(GridManager.Instance().IsChangeBall())
        {
            return;
        }

        // No wait follows the digital check; the final stability test covers it.
        if(!MainStata_CheckDigitalBomb.Instance().haveCheck)
        {
            MainStata_CheckDigitalBomb.Instance().haveCheck = true;
            GridManager.Instance().checkDigital();
        }

        // If the board is not yet stable, the whole sequence runs again next frame, with the
        // flagged checks skipped.
        if(gridManager.IsAllPieceStable() && gridManager.isAllPieceStopTweening())
        {
            Entity.GetFSM().ChangeState(MainState_Idle.Instance());
        }
    }

}
