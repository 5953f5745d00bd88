/*
 * A gas fish is a movable middle-layer obstacle whose hp picks its sprite, its pieceColor and a
 * matching E_GasFish_ effect. Any hit that leaves hp makes it angry: an animation and effect play,
 * the effect is swapped after 0.967 seconds, and from then on ordinary hits through onNormalAffect
 * also count. If cells in the same column with a smaller y were crushed in the last round, the
 * angry reaction waits until onLanded. At zero hp it plays a burst animation, and half a second
 * later it disappears, reports the crush to its grid's middle layer and sends a "Striped" event to
 * its neighbours.
 */
namespace ClientCore.MatchGame.Piece
{
    using SharpCore.Common;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 泡泡鱼
    /// </summary>
    public class GasFish : BaseObstacle
    {
        /// <summary>
        /// 是否正常清除
        /// </summary>
        private bool isCanNormalCrush;
        /// <summary>
        /// 动作列表
        /// </summary>
        private AnimatorList _animatorList;
        /// <summary>
        /// 特效图像
        /// </summary>
        private GameObject pieceEffect;
        /// <summary>
        /// 是否打响
        /// </summary>
        private bool isAngry;

        /// <summary>
        /// 构造GasFish
        /// </summary>
        public GasFish(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            this.name = "gasfish";
            this.layer = "middle";
            this.moveable = true;
            this.id = 391;

            // isCanNormalCrush stays false until FishAngry has run once, so onNormalAffect ignores
            // ordinary hits before that.
            this.isCanNormalCrush = false;
        }

        /// <summary>
        /// 创建棋子
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public override void createPiece()
        {
            // pieceColor encodes hp, for example "gasfish_3", and refreshPiece updates it as hp
            // changes.
            this.pieceColor = "gasfish_" + hp;

            this.m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("gasfish", PREFAB_TYPE.PIECE, 1);

            this.setPosition(this.x, this.y);
            this.refreshComponent();
            base.createPiece();
            // refreshPiece picks sprite hp - 1, so hp 3 shows sprites[2].
            this.refreshPiece();

            _animatorList = m_piece.GetComponent<AnimatorList>();

            // Every animator child starts hidden; HideSprite and FishAngry switch them on.
            for (int i = 0; i < this._animatorList.animators.Count; i++)
            {
                this._animatorList.animators[i].gameObject.SetActive(false);
            }

            // Spawns the effect that matches the current hp.
            this.resizePieces();

            this.AddDic();
        }
        private void AddDic()
        {
            List<ParticleSystem> psList = new List<ParticleSystem>();
            ParticleSystem[] components = this.m_piece.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particleSystem in components)
            {
                // Same registration as the digital bomb: the first particle system stores psList
                // for this cell, and each later one finds the key and is appended to it.
                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    GridManager.Instance().createManager._dicParticle[new Vector2(x, y)].Add(particleSystem);
                }
                if (!GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    psList.Add(particleSystem);
                    GridManager.Instance().createManager._dicParticle.Add(new Vector2(x, y), psList);
                }
            }
        }

        public void HideSprite()
        {
            this.spriteRender.enabled = false;
            // Swaps the static sprite for the first animator's object.
            this._animatorList.animators[0].gameObject.SetActive(true);
        }

        /// <summary>
        /// 刷新组件
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public override void refreshPiece()
        {
            // At 0 hp the sprite and pieceColor keep their last values.
            if (hp > 0)
            {
                pieceColor = "gasfish_" + hp;
                this.spriteRender.sprite = this.blh.sprites[hp - 1];
            }
        }

        /// <summary>
        /// 特效拼接
        /// </summary>
        private void resizePieces()
        {
            // The previous effect always goes back to the pool, but a new one is spawned only
            // while hp is above 0.
            if (pieceEffect != null)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(this.pieceEffect, PREFAB_TYPE.EFFECT);
            }
            if (hp > 0)
            {
                // Example: hp 2 spawns "E_GasFish_2", parented to the piece at its position with
                // unit scale.
                this.pieceEffect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_GasFish_" + hp, PREFAB_TYPE.EFFECT, 1);
                pieceEffect.transform.position = getGameObject().transform.position;
                pieceEffect.transform.SetParent(getGameObject().transform);
                pieceEffect.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        /// <summary>
        /// 变大
        /// </summary>
        private void FishAngry()
        {
            GSoundManager.instance.PlayAudio(57, 0f, false);
            this._animatorList.animators[0].SetInteger("state", 1);
            EffectManager.playGasFishAngryEffect(Common.getPiecePosition(x, y));
            // After 0.967 seconds the effect is rebuilt for the current hp, and the first animator
            // is reset and hidden while the second is shown.
            LeanTween.delayedCall(0.967f, () =>
            {
                //变大
                
                this.resizePieces();
                if (_animatorList.animators[0] != null)
                {
                    this._animatorList.animators[0].SetInteger("state", 0);
                    this._animatorList.animators[0].gameObject.SetActive(false);
                }
                if (_animatorList.animators[1] != null)
                {
                    this._animatorList.animators[1].gameObject.SetActive(true);
                }
            });
            // Set at once rather than in the delayed callback, so ordinary hits already count
            // during the animation.
            isCanNormalCrush = true;
        }

        /// <summary>
        /// 落地完成
        /// </summary>
        public override void onLanded()
        {
            base.onLanded();
            // isAngry is set by onCrush when the reaction must wait; it is consumed here once the
            // fish has landed.
            if (isAngry)
            {
                isAngry = false;
                
                refreshPiece();

                FishAngry();
            }
        }

        /// <summary>
        /// 被打的逻辑
        /// </summary>
        public override void onCrush(string origin)
        {
            // base.onCrush runs first, so the checks below see hp after the hit.
            base.onCrush(origin);
            if (hp > 0)
            {
                List<Grid> list = gridManager.lastRoundCrush;
                int num = 0;
                // Counts last-round crushes in this column with a smaller y; any one defers the
                // reaction to onLanded.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].x == x && list[i].y < y)
                    {
                        num++;
                    }
                }
                if (num > 0)
                {
                    isAngry = true;
                }

                else
                {
                    refreshPiece();

                    FishAngry();
                }
            }
            // isCrushing makes the burst run once, even if more hits arrive during the half-second
            // delay.
            if (hp <= 0 && !isCrushing)
            {
                isCrushing = true;
                GSoundManager.instance.PlayAudio(58, 0f, false);
                // The second animator plays state 1 for 0.5 seconds before it is reset and the
                // fish is removed.
                this._animatorList.animators[1].SetInteger("state", 1);

                LeanTween.delayedCall(0.5f, () =>
                {
                    this._animatorList.animators[1].SetInteger("state", 0);
                    this.onDisappear();
                    // After onDisappear the grid is told its middle piece was crushed, and the
                    // neighbours get a "Striped" event.
                    GridManager.Instance().m_grids[x, y].onPieceCrush("middle");
                    SendEvent.sendEventToNeighborsGasFish(x, y, "Striped");
                    EffectManager.playGasFishDisappearEffect(Common.getPiecePosition(x, y));
                });
            }
        }

        /// <summary>
        /// 正常受击
        /// </summary>
        public override void onNormalAffect()
        {
            // Ordinary hits only count after the fish has become angry once.
            if (isCanNormalCrush)
            {
                onCrush(string.Empty);
            }
        }
    }
}
