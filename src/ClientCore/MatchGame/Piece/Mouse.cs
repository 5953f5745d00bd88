/*
 * A mouse is a movable middle-layer obstacle whose hp picks its sprite, its pieceColor and an
 * E_Mouse_ effect. onCrush acts only while IsCanCurshMouse is true and clears it on the first
 * call. A hit that leaves hp marks haveMouseCrushed; one that ends hp shrinks the piece and calls
 * onDisappear after the disappear effect. Jump, when hp is above 1, moves the mouse onto a random
 * piece from GetNormalPieceList not already claimed in the grid's _mouseList, holding dropLock for
 * the whole move. A mouse left at hp 1 that was never marked hit gains 1 hp back when Jump is
 * called.
 */
namespace ClientCore.MatchGame.Piece
{
    using SharpCore.Common;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 老鼠类
    /// </summary>
    public class Mouse : BaseObstacle
    {
        /// <summary>
        /// 是否跳动
        /// </summary>
        private bool _isJumping;
        /// <summary>
        /// 特效图像
        /// </summary>
        private GameObject pieceEffect;
        /// <summary>
        /// 是否被打的图像
        /// </summary>
        public bool haveMouseCrushed = true;
        /// <summary>
        /// 可以被打
        /// </summary>
        public bool IsCanCurshMouse = true;

        /// <summary>
        /// 构造Mouse
        /// </summary>
        public Mouse(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            this.name = "mouse";
            this.layer = "middle";
            this.moveable = true;
            this.id = 381;
            // onCrush sets haveMouseCrushed to true on a hit that leaves hp, and Jump reads it.
            haveMouseCrushed = false;
            this.IsCanCurshMouse = true;
            AddDic();
        }

        private void AddDic()
        {
           Vector2 vector2 = new Vector2(x, y);
           // Registers the piece's Spine SkeletonAnimation for this cell; only the first one per
           // cell is kept.
           if (!gridManager.createManager._dicSkeleton.ContainsKey(vector2))
           {
               GridManager.Instance().createManager._dicSkeleton.Add(vector2,
                   this.m_piece.GetComponentInChildren<Spine.Unity.SkeletonAnimation>());
           }
        }

        public void HideSprite()
        {
            this.spriteRender.enabled = false;
        }

        /// <summary>
        /// 是否在跳。
        /// </summary>
        public bool isJumping
        {
            get
            {
                return this._isJumping;
            }
        }

        /// <summary>
        /// 创建棋子
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public override void createPiece()
        {
            // pieceColor encodes hp, for example "mouse_2".
            pieceColor = "mouse_" + hp;
            this.m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("mouse", PREFAB_TYPE.PIECE, 1);
            setPosition(x, y);
            refreshComponent();
            base.createPiece();
            refreshPiece();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public override void refreshPiece()
        {
            // With hp at 0 nothing changes, so no effect is spawned for it.
            if (hp <= 0)
                return;
            pieceColor = "mouse_" + hp;
            // The sprite index is hp - 1, so hp 2 shows sprites[1].
            this.spriteRender.sprite = this.blh.sprites[hp - 1];
            resizePieces();
        }

        /// <summary>
        /// 特效拼接
        /// </summary>
        private void resizePieces()
        {
            // The old effect goes back to the pool before the one for the current hp, for example
            // "E_Mouse_2", is spawned and parented.
            if (pieceEffect != null)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(this.pieceEffect, PREFAB_TYPE.EFFECT);
            }

            this.pieceEffect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_Mouse_" + hp, PREFAB_TYPE.EFFECT, 1);
            pieceEffect.transform.position = getGameObject().transform.position;
            pieceEffect.transform.SetParent(getGameObject().transform);
            pieceEffect.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// 被打的逻辑
        /// </summary>
        public override void onCrush(string origin)
        {
            // The first call clears IsCanCurshMouse, so further calls, including those from
            // onNormalAffect, do nothing until the flag is set true again.
            if (IsCanCurshMouse)
            {
                IsCanCurshMouse = false;
                base.onCrush(origin);
                if (hp > 0)
                {
                    refreshPiece();
                    GSoundManager.instance.PlayAudio(55, 0f, false);
                    // Marks the mouse as hit, which stops Jump from restoring hp.
                    haveMouseCrushed = true;
                }
                if (hp <= 0 && !isCrushing)
                {
                    isCrushing = true;
                    // Shrinks the piece at once; onDisappear runs only when the disappear effect
                    // completes, and isCrushing keeps this branch from running twice.
                    LeanTween.scale(this.m_piece, new Vector3(0.0f, 0.0f, 1f), 0.01f);
                    GSoundManager.instance.PlayAudio(56, 0f, false);
                    EffectManager.playMouseDisappearEffect(this.m_piece.transform.position, () =>
                    {
                        this.onDisappear();
                    });
                }
            }
        }

        /// <summary>
        /// 正常受击
        /// </summary>
        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }
        /// <summary>
        /// 跳动
        /// </summary>
        public void Jump()
        {
            // Only an idle mouse with hp above 1 moves.
            if (!_isJumping&&!isCrushing&&hp>1)
            {
                GridManager instance = GridManager.Instance();
                List<BasePiece> pieceList = instance.GetNormalPieceList();
                // Pieces already in _mouseList are excluded, and the chosen one is added, so a
                // claimed piece is not picked again while it stays listed.
                foreach (BasePiece mouse in instance._mouseList)
                {
                    if (pieceList.Contains(mouse))
                    {
                        pieceList.Remove(mouse);
                    }
                }
                if (pieceList.Count>0)
                {
                    _isJumping = true;
                    // dropLock stays true until the appear effect finishes.
                    gridManager.dropLock=true;
                    BasePiece nextMouse = pieceList[ToolsFunctions.GetRandom(0,pieceList.Count)];
                    instance._mouseList.Add(nextMouse);
                    m_piece.transform.localScale=new Vector3(0,0,0);
                    // The old cell's middle slot is emptied at once. The mouse takes the target's
                    // coordinates and middle slot only when the run effect completes.
                    instance.m_grids[x,y].middlePiece=null;
                    EffectManager.playMouseRunEffect(m_piece.transform.position,()=>
                    {
                        // The target's sprite is hidden and its cell's middle slot is given to
                        // this mouse; after the appear effect the target's GameObject is
                        // destroyed.
                        nextMouse.spriteRender.enabled=false;
                        x = nextMouse.x;
                        y = nextMouse.y;
                        instance.m_grids[x, y].middlePiece = this;
                        refreshComponent();
                        setPosition(x,y);
                        EffectManager.playMouseAppearEffect(m_piece.transform.position,()=>
                        {
                            UnityEngine.Object.Destroy(nextMouse.getGameObject());
                            // The scale is restored only if m_piece is still set when the appear
                            // effect ends.
                            if (m_piece != null)
                            {
                                m_piece.transform.localScale = new Vector3(1f, 1f, 1f);
                            }
                            _isJumping = false;
                            gridManager.dropLock=false;
                        });
                    });
                }
            }
            // Runs on every Jump call, even after a move: a mouse at hp 1 with haveMouseCrushed
            // false goes back to hp 2 and refreshes its sprite and effect.
            if (!haveMouseCrushed&&hp==1)
            {
                hp++;
                refreshPiece();
            }
           

        }
    }
}
