/*
 * A door in a cell's under layer that switches between closed and open on every third onChangeDoor
 * call. hp 1 means closed and hp 2 open, and the prefab is "flipdoor_" plus hp. While the door is
 * closed, Grid.isObstacle treats the cell as an obstacle and the pieces stacked on it are hidden.
 * A flip swaps hp, respawns the prefab and ring, and updates the stacked pieces through
 * setOtherPieces. A ring effect, chosen by count, shows how many calls remain before the next
 * flip.
 */
using UnityEngine;

namespace ClientCore
{
    public class FlipDoor : BaseObstacle
    {
        public FlipDoor(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            this.name = "flipdoor";
            this.moveable = false;
            this.id = 331;
            this.layer = "under";
        }
        /// <summary>
        /// Calls left before the next flip, from 3 down to 1; it also picks the ring effect's
        /// prefab suffix.
        /// </summary>
        int count = 3;

        /// <summary>
        /// True while the door is open; Grid.isObstacle and setOtherPieces read it.
        /// </summary>
        public bool avaliable;
        /// <summary>
        /// True from the start of a flip until the 0.6-second tween completes.
        /// </summary>
        private bool _isflipDoor;

        public bool isFlipDoor
        {
            get { return _isflipDoor; }
        }

        private BasePiece topTemp;
        private BasePiece middleTemp;
        private BasePiece bottomTemp;

        /// <summary>
        /// hp 1 starts closed and any other hp starts open. pieceColor is set to the prefab name,
        /// which is the key TargetManager.CrushPiece matches against goals.
        /// </summary>
        public override void createPiece()
        {
            if (this.hp == 1)
            {
                this.avaliable = false;
            }
            else
            {
                this.avaliable = true;
            }
            string prefabName = "flipdoor_" + this.hp;
            this.pieceColor = prefabName;
            this.m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(prefabName, PREFAB_TYPE.PIECE, 1);
            this.setPosition(this.x, this.y);
            this.setRingColor();
            base.createPiece();
        }

        /// <summary>
        /// Example: count goes 3 to 2 to 1, and each of those calls only redraws the ring. The
        /// third call reaches 0, toggles avaliable at once, resets count to 3 and starts the
        /// animation. Because avaliable changes before the visuals, isObstacle already reflects the
        /// new state during the animation. The two moveZ tweens to z 0 act as timers: at 0.28
        /// seconds the flip effect plays, and at 0.6 seconds the new prefab and pieces are applied.
        /// </summary>
        public void onChangeDoor()
        {
            count--;
            if (count == 0)
            {
                this.avaliable = !this.avaliable;
                count = 3;
                _isflipDoor = true;
                this.m_piece.GetComponentInChildren<Animator>().enabled = true;
                GSoundManager.instance.PlayAudio(49);
                LeanTween.moveZ(this.m_piece, 0, 0.28f).setOnComplete(() =>
                {
                    EffectManager.playFlipDoorEffect(Common.getPiecePosition(this.x, this.y) + new Vector3(0, 0, 0.1f), Vector3.zero, () => { });
                });
                LeanTween.moveZ(this.m_piece, 0, 0.6f).setOnComplete(() =>
                {
                    this.m_piece.GetComponentInChildren<Animator>().enabled = false;
                    _isflipDoor = false;
                    this.refreshPiece();
                    // Swaps hp between 1 and 2, so the next prefab and pieceColor match the new
                    // open or closed state.
                    if (this.hp == 1)
                    {
                        this.hp = 2;

                    }
                    else
                    {
                        this.hp = 1;
                    }
                    string prefabName = "flipdoor_" + this.hp;
                    this.pieceColor = prefabName;

                    this.m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(prefabName, PREFAB_TYPE.PIECE, 1);
                    this.setPosition(this.x, this.y);
                    this.setRingColor();
                    this.setOtherPieces();
                });
            }
            else
            {
                setRingColor();
            }
        }

        /// <summary>
        /// Empty override, so crushes passed to the door's onCrush never change it.
        /// </summary>
        public override void onCrush(string origin)
        {
        }

        public override void refreshPiece()
        {
            base.refreshPiece();
        }
        /// <summary>
        /// Shows or hides the middle, top and bottom pieces and any single-cell hidden object to
        /// match the door's state. A middle piece that Common.isObstacleMoveable does not list gets
        /// moveable set to avaliable. When the door opens, the middle piece's onLanded runs unless
        /// the cell is skipped by isNoNeedToCompute.
        /// </summary>
        public void setOtherPieces()
        {
            BasePiece temp = GridManager.Instance().m_grids[x, y].middlePiece;
            if (temp != null)
            {
                if (!Common.isObstacleMoveable(temp.name))
                {
                    temp.moveable = this.avaliable;
                }
                temp.m_piece.gameObject.SetActive(this.avaliable);
                if (this.avaliable && !GridManager.Instance().m_grids[x, y].isNoNeedToCompute())
                {
                    temp.onLanded();
                }
            }
            BasePiece temp1 = GridManager.Instance().m_grids[x, y].topPiece;
            if (temp1 != null)
            {
                temp1.m_piece.gameObject.SetActive(this.avaliable);
            }
            BasePiece temp2 = GridManager.Instance().m_grids[x, y].bottomPiece;
            if (temp2 != null)
            {
                temp2.m_piece.gameObject.SetActive(this.avaliable);
            }

            //单冰块处理
            int hiddenIndex = GridManager.Instance().hiddenManager.isSingleGridHidden(new Point(x, y));
            if (hiddenIndex != -1)
            {
                GridManager.Instance().hiddenManager.getCurrentHiddens()[hiddenIndex].m_piece.SetActive(this.avaliable);
            }
        }
        GameObject effect;
        /// <summary>
        /// Despawns the previous ring, spawns the ring for the current count and parents it to the
        /// door. Its ParticleSystem is registered in createManager._dicParticle under (x, y).
        /// Exactly one of the two checks runs: if the key already exists, the system is appended to
        /// that list and the second check then finds the key; if not, the second check adds a new
        /// list.
        /// </summary>
        private void setRingColor()
        {
            if (effect != null)
            {
                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(this.x, this.y)))
                {
                    GridManager.Instance().createManager._dicParticle[new Vector2(this.x, this.y)].Remove(effect.GetComponentInChildren<ParticleSystem>());
                }
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
            }
            effect = EffectManager.initEffectByName(EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FILPDOOR) + count);
            effect.transform.position = this.getGameObject().transform.position + new Vector3(0, 0, 0.1f);
            effect.transform.SetParent(this.getGameObject().transform);
            var child = new System.Collections.Generic.List<ParticleSystem>();
            if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(this.x, this.y)))
            {
                child.Add(effect.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle[new Vector2(this.x, this.y)].Add(child[0]);
            }
            if (!GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(this.x, this.y)))
            {
                child.Add(effect.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle.Add(new Vector2(x, y), child);
            }
           

        }
    }
}
