/*
 * An ordinary coloured match piece whose type comes from its colour and whose object comes from a
 * prefab pool. A crush is handled once: neighbours are notified, and the piece disappears either
 * at once (when the panel's one-shot flag is set) or four frames later. The disappear step picks a
 * slide, hold, fixed-delay or shrink-and-fade animation, then a cleanup delegate releases the
 * object, clears the grid cell and may spawn a special piece. Score is awarded only when no
 * special piece replaces it.
 */
using UnityEngine;
using System;

namespace ClientCore
{
    public class NormalPiece : BasePiece
    {
        /// <summary>
        /// (-1, -1) marks "no target"; onDisappear slides the piece here only when the value
        /// differs from that.
        /// </summary>
        public Vector2 movePosition = new Vector2(-1, -1);
        /// <summary>
        /// Non-empty makes the crush spawn a SpecialPiece of this type in pieceColor instead of
        /// awarding score.
        /// </summary>
        public string specialType = string.Empty;

        public NormalPiece(int _x, int _y, string color)
            : base()
        {
            x = _x;
            y = _y;
            hp = 1;
            crushScore = 0;
            moveable = true;
            isCrushing = false;
            _isDroping = false;
            isObstacle = false;

            noEffect = false;
            needSecondEffect = false;
            haveStream = false;

            pieceColor = color;
            name = "normal";
            layer = "middle";
            setType(Common.getPieceTypeByColor(color));
            createPiece();
            // Set after setType, so the id reflects the colour-derived type.
            this.id = this.Type();
        }

        private void addScore()
        {
            // specialScore takes priority over crushScore, and the combo multiplier is clamped to
            // at least 1: crushScore 60 gives 60 at combo 0 and 180 at combo 3. The constructor
            // sets crushScore to 0, so nothing is added unless it is changed later.
            if (specialScore > 0)
            {
                GridManager.Instance().targetManager.addScore(specialScore * Mathf.Max(1, GridManager.Instance().comboManager.getCombo()), new string[] { pieceColor, "1", x.ToString(), y.ToString() });
            }
            else if (crushScore > 0)
            {
                GridManager.Instance().targetManager.addScore(crushScore * Mathf.Max(1, GridManager.Instance().comboManager.getCombo()), new string[] { pieceColor, "1", x.ToString(), y.ToString() });
            }
        }

        public override void createPiece()
        {
             // The prefab is looked up by the current type. onDisappear fades alpha to 0 before
             // returning the object to the pool, so a reused object needs its renderer enabled and
             // alpha reset to 1, or it would stay invisible.
             m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(TSingleton<TableDB>.Singleton.PieceTable[Type()].m_PiecePrefab, PREFAB_TYPE.PIECE, 1);
            SpriteRenderer m_spriteRender =m_piece.GetComponentInChildren<SpriteRenderer>();
            if (!m_spriteRender.enabled)
                m_spriteRender.enabled = true;
            Color color = m_spriteRender.color;
            m_spriteRender.color = new Color(color.r, color.g, color.b, 1);
            setPosition(x, y);
            base.createPiece();
        }

        public override void onColoring(string color)
        {
            pieceColor = color;
            // The type is re-derived from the new colour, and refreshPiece replaces the object to
            // match.
            setType(Common.getPieceTypeByColor(color));
            refreshPiece();
        }

        public override void onCrush(string origin)
        {
            // The isCrushing guard turns any second crush of the same piece into a no-op.
            if (!isCrushing)
            {
                GridManager.instance.TryAddLastRoundCrush(this.getGrid());
                isCrushing = true;
                if (getGrid() != null)
                {
                    if (getGrid().isPort)
                    {
                        getGrid().portSpeed = 0f;
                    }
                }
                base.onCrush(origin);
                // Neighbours receive the origin with "Affect" appended, for example "Striped"
                // becomes "StripedAffect".
                SendEvent.sendEventToNeighbors(x, y, origin + "Affect");
                // The one-shot path hides the piece instantly, runs onDisappear now and clears the
                // flag, so only this crush skips the delay.
                if (GamePanelControl.instance.isShouJi)
                {
                    if (spriteRender != null)
                        LeanTween.alpha(spriteRender.gameObject, 0f, 0f);
                    else
                    {
                        Debug.Log("sprite render is null:" + getGameObject().name);
                        LeanTween.alpha(getGameObject(), 0f, 0f);
                    }
                    onDisappear();
                    GamePanelControl.instance.isShouJi = false;
                }
                else
                {
                    FrameScheduler.Instance().add(4, delegate ()
                    {
                        onDisappear();
                    });
                }
            }
        }

        protected void onDisappear()
        {
            if (m_piece != null)
            {
                // Special pieces use their own duration, and any name containing "fish" disappears
                // with zero duration.
                float time = specialType != string.Empty ? Constants.specialPieceDisappearTime : Constants.pieceDisappearTime;
                if (name.Contains("fish"))
                {
                    time = 0;
                }
                if (name != "fish" && name != "bomb" && !isCollectPiece)
                {
                    // This moveZ tween targets the current z, so it moves nothing and only acts as
                    // a timer that fires the crush effect 0.12 s before the disappear time ends.
                    LeanTween.moveZ(m_piece, m_piece.transform.position.z, time - 0.12f).setOnComplete(delegate ()
                    {
                        if (!noEffect)
                        {
                            EffectManager.playNormalCrushEffect(Type(), Common.getPiecePosition(x, y));
                        }
                    });

                }
                // The grid is captured now, so the delayed cleanup clears the cell where the crush
                // happened.
                Grid disapperGrid = GridManager.Instance().m_grids[x, y];
                // Cleanup resets the animator, cancels tweens and restores scale 1, because the
                // default path shrinks the piece to 0.5. Pieces named "normal" return to the pool
                // and others are destroyed. The cell is freed unless isHoldGrid is set.
                // specialType is cleared after the spawn so the special piece is not created
                // twice.
                Action todo = delegate ()
                {
                    Debug.Log("disapper time:" + Time.time);
                    if (_animator != null)
                    {
                        _animator.SetInteger("State", 0);
                    }
                    if (m_piece != null)
                    {
                        if (LeanTween.isTweening(m_piece))
                        {
                            LeanTween.cancel(m_piece);
                        }
                        m_piece.transform.localScale = new Vector3(1f, 1f, 1f);
                        if (name == "normal")
                        {
                            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece, PREFAB_TYPE.PIECE);
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(m_piece);
                        }
                        if (!isHoldGrid)
                        {
                            disapperGrid.middlePiece = null;
                            Debug.Log("Step 1:Set Middle Piece:" + Time.time);
                        }
                        if (specialType != string.Empty)
                        {
                            SpecialPiece.createSpecialPiece(new Vector2(disapperGrid.x, disapperGrid.y), specialType, pieceColor);
                        }
                        specialType = string.Empty;
                    }
                };
                if (name != "fish" && specialType == string.Empty && !Common.isVector2Same(movePosition, new Vector2(-1, -1)))
                {
                    LeanTween.move(m_piece, movePosition, time).setEase(LeanTweenType.easeOutQuad);
					// The delay in frames is roughly time × targetFrameRate, truncated: 0.5 s at
					// 30 fps gives about 15 frames.
					FrameScheduler.Instance().add((int)(time / (1f/Application.targetFrameRate)),todo);
                }
                else if (specialType != string.Empty)
                {
                    EffectManager.playCreateSpecialEffect(Common.getPiecePosition(x,y));
                    LeanTween.move(m_piece, m_piece.transform.position, time).setEase(LeanTweenType.easeOutQuad);
                    FrameScheduler.Instance().add((int)(time / (1f/Application.targetFrameRate)),todo);
                }
                else if(specialCrush == "Striped")
                {
					FrameScheduler.Instance().add((int)( 0.14f / (1f/Application.targetFrameRate)),todo);
                }
                else
                {
                    // By default the piece shrinks to half size while fading out, and cleanup runs
                    // when the fade completes.
                    LeanTween.scale(m_piece, new Vector3(0.5f, 0.5f, 1f), time).setEase(LeanTweenType.easeOutQuad);
                    if (spriteRender != null)
                        LeanTween.alpha(spriteRender.gameObject, 0f, time).setEase(LeanTweenType.easeOutQuad).setOnComplete(todo);
                    else
                    {
                        Debug.Log("sprite render is null:" + getGameObject().name);
                        LeanTween.alpha(getGameObject(), 0f, time).setEase(LeanTweenType.easeOutQuad).setOnComplete(todo);
                    }
                }
                // A piece that becomes special stays fixed and earns no score here.
                if (specialType != string.Empty)
                {
                    moveable = false;
                }
                else
                {
                    addScore();
                }
            }
            // This runs even when the object is already gone, but is skipped for pieces named
            // "wrapped".
            if (name != "wrapped")
            {
                GridManager.Instance().m_grids[x, y].onPieceCrush("middle");
            }
        }

        public override void onLanded()
        {
            base.onLanded();
        }

        public override void onSpecialAffect(string eventName, string direction)
        {
            if (eventName == "Wrapped")
            {
                // direction is a comma-separated list, and each valid neighbour's highest piece is
                // pushed outward for 0.15 s and then eased back to its cell over 0.2 s.
                string[] directions = direction.Split(',');
                for (int i = 0; i < directions.Length; i++)
                {
                    Point pos = Common.getPosByDirection(x, y, directions[i]);
                    if (GridManager.Instance().getLevelConfig().isValid(pos.x, pos.y) && GridManager.Instance().m_grids[pos.x, pos.y].getHighestPiece() != null)
                    {
                        GameObject obj = GridManager.Instance().m_grids[pos.x, pos.y].getHighestPiece().getGameObject();
                        if (obj != null)
                        {
                            LeanTween.move(obj, Common.getShockedPositionByDirection(Common.getPiecePosition(pos.x, pos.y), directions[i]), 0.15f).setEase(LeanTweenType.easeOutQuad).setDelay(0.01f).setOnComplete(delegate ()
                             {
                                 if (obj != null)
                                 {
                                     LeanTween.move(obj, Common.getPiecePosition(pos.x, pos.y), 0.2f).setEase(LeanTweenType.easeOutSine);
                                 }
                             });
                        }
                    }
                }
            }
        }

        public override void onStriped()
        {
            // onDisappear checks noEffect, so a plain piece hit by a stripe shows no crush effect.
            if (name == "normal")
            {
                noEffect = true;
            }
            base.onStriped();
        }

        public virtual void refreshPiece()
        {
			// With no object there is nothing to rebuild. Otherwise the object is destroyed rather
			// than pooled, and a fresh one is spawned for the current type.
			if(m_piece != null)
			{
				UnityEngine.Object.Destroy(m_piece);
				createPiece();
			}
        }
    }

}
