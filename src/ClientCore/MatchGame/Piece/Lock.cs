/*
 * A lock on a cell's top layer that cannot move, takes its type from the middle piece beneath it,
 * and passes special conversions through to that piece. When created with hp 2 it uses the
 * "lock_2" prefab and caches its child renderers. A crush that leaves hp above zero hides one
 * renderer. Once hp reaches zero, the lock shrinks to nothing and onDisappear runs after the
 * disappear effect.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    public class Lock : BaseObstacle
    {
        /// <summary>
        /// Decided once in createPiece from hp == 2 and never cleared, so the double-lock branch of
        /// onCrush keeps handling the lock after its first hit.
        /// </summary>
        private bool isDoubleLock;
        private bool isDisappearing;
        private SpriteRenderer[] spriteRenderList;

        /// <summary>
        /// refreshType reads the middle piece of GridManager's grid at (x, y), so that cell and its
        /// middle piece must already exist when a lock is built.
        /// </summary>
        public Lock(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            this.name = "lock";
            this.layer = "top";
            this.moveable = false;
            this.refreshType();
            this.id = 141;
        }

        public override void createPiece()
        {
            if (this.hp == 2)
            {
                this.isDoubleLock = true;
            }
            this.refreshPiece();
            base.createPiece();
        }

        /// <summary>
        /// In both branches the lock disappears only when hp is zero or less and its disappear
        /// effect has not started. isCrushing and isDisappearing guard against starting a second
        /// disappear effect on the same lock.
        /// </summary>
        public override void onCrush(string origin)
        {
            if (this.isDoubleLock)
            {
                base.onCrush(origin);
                if (this.hp <= 0 && !this.isDisappearing)
                {
                    this.isDisappearing = true;
                    this.isCrushing = true;
                    this.m_piece.transform.localScale = Vector3.zero;
                    EffectManager.playLockDisappearEffect(Common.getPiecePosition(this.x, this.y), delegate
                    {
                        this.onDisappear();
                    });
                }
                else if (this.hp > 0)
                {
                    // isCrushing stays true until the effect's callback clears it; a crush that
                    // arrives during the effect and brings hp to zero still starts the disappear.
                    this.isCrushing = true;
                    // Index 1 depends on the order in which GetComponentsInChildren returns the
                    // lock_2 prefab's renderers.
                    this.spriteRenderList[1].transform.localScale = Vector3.zero;
                    EffectManager.playLockDisappearEffect(Common.getPiecePosition(this.x, this.y), delegate
                    {
                        if (!this.isDisappearing)
                        {
                            this.isCrushing = false;
                        }
                    });
                }
            }
            else
            {
                base.onCrush(origin);
                if (this.hp <= 0 && !this.isCrushing)
                {
                    Debug.Log("Lock crush:" + this.ToString());
                    this.isCrushing = true;
                    this.m_piece.transform.localScale = Vector3.zero;
                    EffectManager.playLockDisappearEffect(Common.getPiecePosition(this.x, this.y), delegate
                    {
                        this.onDisappear();
                    });
                }
            }
        }

        private void refreshType()
        {
            this.setType(GridManager.Instance().m_grids[this.x, this.y].middlePiece.Type());
        }

        /// <summary>
        /// The lock itself stays as it is; the conversion goes to the middle piece when one is
        /// present.
        /// </summary>
        public override void ToSpecial(string _name)
        {
            if (this.getGrid().middlePiece != null)
            {
                this.getGrid().middlePiece.ToSpecial(_name);
            }
        }

        /// <summary>
        /// Rebuilds the visual only while hp is positive. pieceColor "lock" is the key that
        /// TargetManager.CrushPiece matches against the goals, and the double-lock renderers are
        /// cached here for onCrush.
        /// </summary>
        public override void refreshPiece()
        {
            if (this.hp > 0)
            {
                base.refreshPiece();
                this.pieceColor = "lock";
                if (this.isDoubleLock)
                {
                    this.m_piece = BasePiece.InstantiatePiece("lock_2");
                    this.spriteRenderList = this.m_piece.transform.GetComponentsInChildren<SpriteRenderer>();
                }
                else
                {
                    this.m_piece = BasePiece.InstantiatePiece("lock");
                }
                this.setPosition(this.x, this.y);
                this.m_piece.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
}
