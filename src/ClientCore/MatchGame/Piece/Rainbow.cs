/*
 * A special piece that crushes in two passes through onCrush, with noEffect telling them apart.
 * The first pass picks a color and sends a "Bomb" event to same-colored cells. It then spins and
 * grows the piece and plays the disappear effect. That effect's callback calls onCrush again, and
 * this second pass removes the piece through base.onCrush. The constructor adds the piece's
 * particle systems to createManager._dicParticle, keyed by grid position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Rainbow : NormalPiece
	{
		private GameObject effect;

		private GameObject effectBg;

		private GameObject effectEffect;

		/// <summary>
		/// Target color of the blast. "none" means a random type is chosen on the first crush.
		/// </summary>
		public string crushColor;

		public Rainbow(int _x, int _y, string color, int id = 10)
			: base(_x, _y, color)
		{
			name = "bomb";
			crushColor = "none";
			setType(id);
			pieceColor = "bomb";
			specialScore = Constants.score_special_bomb;
			getGameObject().transform.name = "rainbow";
			this.id = Type();
			// State 8 lasts while the zero-distance moveZ tween runs, which here serves only as a
			// 0.65 s timer before State 7.
			m_piece.GetComponentInChildren<Animator>().SetInteger("State", 8);
			LeanTween.moveZ(m_piece, 0f, 0.65f).setOnComplete(delegate()
			{
				m_piece.GetComponentInChildren<Animator>().SetInteger("State", 7);
			});
			AddDic();
		}

		/// <summary>
		/// The first particle goes into a new list that becomes the entry for this position. Later
		/// particles find the key and are appended through the dictionary. If the key already
		/// existed, every particle is appended to the existing list.
		/// </summary>
		private void AddDic()
		{
			List<ParticleSystem> list = new List<ParticleSystem>();
			ParticleSystem[] componentsInChildren = m_piece.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particleSystem in componentsInChildren)
			{
				if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
				{
					GridManager.Instance().createManager._dicParticle[new Vector2(x, y)].Add(particleSystem);
				}
				if (!GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
				{
					list.Add(particleSystem);
					GridManager.Instance().createManager._dicParticle.Add(new Vector2(x, y), list);
				}
			}
		}

		public override void onCrush(string origin)
		{
			if (isCrushing)
			{
				return;
			}
			GridManager instance = GridManager.Instance();
			// Each pass adds one. The first is undone in the effect callback and the second at the
			// end of the else branch, so after both passes the count is back where it started.
			instance.runningSpecialCount++;
			if (!noEffect)
			{
				if (crushColor == "none")
				{
					crushColor = GridManager.Instance().pieceControl.getRandomType();
				}
				pieceColor = crushColor;
				noEffect = true;
				string[] color = new string[2]
				{
					crushColor,
					crushColor
				};
				List<Vector2> list = SendEvent.sendEventToSameColor(x, y, "Bomb", GridManager.Instance().m_grids[x, y].haveStream(), 0.2f, color);
				GSoundManager.instance.PlayAudio(25, 0f, true);
				// Energy grows with the piece id: an id of 10 gives 25 + 10 * 3 = 55.
				GridManager.instance.targetManager.addEnegry(25 + 10 * (id - 7));
				LeanTween.scale(m_piece, new Vector3(1.4f, 1.4f, 1.4f), 0.4f).setEase(LeanTweenType.easeOutQuad);
				ParticleScaler componentInChildren = m_piece.GetComponentInChildren<ParticleScaler>();
				if (componentInChildren != null)
				{
					LeanTween.scale(componentInChildren.gameObject, new Vector3(0.18f, 0.18f, 0.18f), 0.4f).setEase(LeanTweenType.easeOutQuad);
				}
				m_piece.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;
				if (m_piece != null)
				{
					// Spin and duration scale with the hit count. With 3 hits it turns 1620
					// degrees over 0.6 s.
					LeanTween.rotate(m_piece, new Vector3(0f, 0f, list.Count * 540), (float)list.Count * 0.2f).setEase(LeanTweenType.linear);
				}
				ParticleSystem[] componentsInChildren = m_piece.GetComponentsInChildren<ParticleSystem>(true);
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					componentsInChildren[i].gameObject.SetActive(false);
				}
				EffectManager.playBombDisppearEffect(Common.getPiecePosition(x, y) + new Vector3(0f, 0f, -0.1f), list.Count, delegate
				{
					GridManager.Instance().runningSpecialCount--;
					// noEffect is now true, so this call takes the else branch and removes the
					// piece.
					onCrush(origin);
					GSoundManager.instance.StopAudio();
					if (!gridManager.isFinishSkip)
					{
						GridManager.Instance().dropLock = false;
					}
					GSoundManager.instance.PlayAudio(26, 0f, false);
					for (int j = 0; j < 12; j++)
					{
						for (int k = 0; k < 9; k++)
						{
							if (GridManager.Instance().m_grids[j, k] != null && GridManager.Instance().m_grids[j, k].middlePiece != null && GridManager.Instance().m_grids[j, k].middlePiece.getGameObject().GetComponentInChildren<Animator>() != null && !Common.isStringASpecial(GridManager.Instance().m_grids[j, k].middlePiece.pieceColor))
							{
								GridManager.Instance().m_grids[j, k].middlePiece.getGameObject().GetComponentInChildren<Animator>().SetInteger("State", 4);
							}
						}
					}
					if (gridManager.targetManager.isFinishTarget && TSingleton<ItemManager>.Singleton.isRainbowOver)
					{
						bool isAdd = true;
						// Schedules one gold flight per m_RewardRainbow unit, each delayed by 0.1
						// s more than the last.
						for (int l = 0; l < TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardRainbow; l++)
						{
							float delayTime = 0.1f * (float)l;
							LeanTween.moveZ(GameObject.Find("board"), 0f, 0f).setOnComplete(delegate()
							{
								EffectManager.playGoldFlyingEffect(Common.getPiecePosition(x, y), GamePanelControl.instance.GoldImage.transform.position, delegate
								{
									// isAdd is shared by all flights, so only the first one to
									// land adds the whole reward and updates the text.
									if (isAdd)
									{
										isAdd = false;
										TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardRainbow;
										GamePanelControl.instance.rewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
									}
								});
							}).delay = delayTime;
						}
					}
				});
			}
			else
			{
				isCrushing = false;
				base.onCrush(origin);
				ParticleSystem[] componentsInChildren2 = m_piece.GetComponentsInChildren<ParticleSystem>(true);
				for (int i = 0; i < componentsInChildren2.Length; i++)
				{
					LeanTween.scale(componentsInChildren2[i].gameObject, Vector3.zero, 0f);
				}
				GridManager instance2 = GridManager.Instance();
				instance2.runningSpecialCount--;
			}
		}
	}
}
