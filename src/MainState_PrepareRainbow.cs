/*
 * Turns pending rainbow items into rainbow pieces, one per entry, with touch locked. Each entry
 * picks a random normal piece whose color is not a target color and flies a growing effect to it
 * along a Bézier path. It then replaces the piece with a rainbow piece and decrements
 * ItemManager's rainbowCount. While one or more remain, the state re-enters itself; otherwise, or
 * when no piece qualifies, onCreated runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ClientCore;
public class MainState_PrepareRainbow : State<LogicMain>
{
    public System.Action onCreated;

    public Vector3 flySrcPosition;

    private static MainState_PrepareRainbow _instance;

    protected override void OnEnter(LogicMain entityType)
    {
        base.OnEnter(entityType);
        // OnExit sets touchLock back to false.
        GridManager.Instance().touchLock = true;
        CreateRainbow();
    }

    private void CreateRainbow()
    {
        // Candidates are pieces named "normal" whose color is not a key of targetsDic, so pieces
        // of target colors are never turned into rainbows.
        List<BasePiece> pieces = gridManager.GetPieceList((BasePiece piece) =>
        {
            return !gridManager.targetManager.targetsDic.Keys.Contains(piece.pieceColor)
                    && piece.name.Equals("normal");

        });
        GameObject effect = null;
        
        // With no candidate, onCreated runs at once and rainbowCount is left unchanged.
        if (pieces.Count == 0)
        {
            if (onCreated != null)
            {
                onCreated();
            }
            return;
        }
        int index = UnityEngine.Random.Range(0, pieces.Count);
        BasePiece spawnPiece = pieces[index];
        if(spawnPiece == null)
        {
            UnityEngine.Debug.LogError("spwan piece is null");
        }else
        {
            UnityEngine.Debug.Log("spwan piece is not null");
        }
        effect = EffectManager.initEffectByName(PieceCreater.checkPieceEffectNeedChange(68, 0));

        // The effect starts at flySrcPosition and is then parented to the chosen piece.
        effect.transform.position = flySrcPosition;
        effect.transform.SetParent(spawnPiece.transform);

        

        // The two middle points are offset by half of Constants.gapoffest from the source's
        // height: below it by default, above it when the source is higher than the piece. One sits
        // at the piece's x and one at the source's x.
        Vector3 temp1 = new Vector3(spawnPiece.transform.position.x, flySrcPosition.y - Constants.gapoffest / 2, 0);
        Vector3 temp2 = new Vector3(flySrcPosition.x, flySrcPosition.y - Constants.gapoffest / 2, 0);
                    
        if (flySrcPosition.y > spawnPiece.transform.position.y)
        {
            temp1 = new Vector3(spawnPiece.transform.position.x, flySrcPosition.y + Constants.gapoffest / 2, 0);
            temp2 = new Vector3(flySrcPosition.x, flySrcPosition.y + Constants.gapoffest / 2, 0);
        }

        // When the source and the piece share an x, the first middle point is pushed half a gap
        // left or right at random, so the two middle x values differ.
        if (flySrcPosition.x == spawnPiece.transform.position.x)
        {
            temp1.x += ToolsFunctions.GetRandom(0, 2) != 0 ? -Constants.gapoffest / 2 : Constants.gapoffest / 2;
        }

        

        Vector3[] path = { flySrcPosition, temp1, temp2, spawnPiece.transform.position };
        LTBezierPath lTPath = new LTBezierPath(path);

        
        // The effect scales over 1 s while it moves over 1.2 s. The ParticleScaler child is scaled
        // in parallel to a slightly smaller size.
        LeanTween.scale(effect, new Vector3(.16f, .16f, .16f), 1f).setEase(LeanTweenType.easeInQuad);

        ParticleScaler ps = effect.GetComponentInChildren<ParticleScaler>();
        if(ps.gameObject !=null)
            LeanTween.scale(ps.gameObject, new Vector3(.13f, .13f, 0.13f), 1f).setEase(LeanTweenType.easeInQuad);

        GSoundManager.instance.PlayAudio((int)SoundNumber.Rainbow_fly, 0, false);

        LeanTween.move(effect, lTPath.pts, 1.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
        {
            // The decrement comes before the test; for example, a count of 2 becomes 1 and the
            // state restarts for another flight, while a count of 1 becomes 0 and onCreated runs.
            TSingleton<ItemManager>.Singleton.rainbowCount--;
            MakeRainbow(spawnPiece.x, spawnPiece.y);
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
            if (TSingleton<ItemManager>.Singleton.rainbowCount >= 0.9999f)
            {
                GridManager.Instance().getMain().GetFSM().ChangeState(instance);
            }else
            {
                if(onCreated != null)
                {
                    onCreated();
                }
            }
            
        });
    }

    protected override void OnExit(LogicMain entityType)
    {
        GridManager.Instance().touchLock = false;
    }

    private void MakeRainbow(int x, int y)
    {
        // Pools the old piece's object, creates a rainbow special piece at (x, y), then reads the
        // cell again to set the new piece's animator State to 8. An empty cell is left alone.
        Grid grid = gridManager.m_grids[x, y];
        BasePiece item = null;

        if(grid.getHighestPiece() != null)
        {
            item = grid.getHighestPiece();
            
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(item.m_piece, PREFAB_TYPE.PIECE);

            SpecialPiece.createSpecialPiece(new Vector2(x, y), null, "rainbow");
            GSoundManager.instance.PlayAudio((int)SoundNumber.Rainbow_create, 0, false);
            item = grid.getHighestPiece();
            item.animator.SetInteger("State", 8);
        }
        
        
    }

    public static MainState_PrepareRainbow instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new MainState_PrepareRainbow();
            }
            return _instance;
        }
    }

}
