/*
 * A Bear with a different sprite that, when crushed, releases five fish pieces from its centre,
 * crushing each after 0.2 seconds, and plays rocket and firework effects.
 */
using System;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class BearRocket : Bear
	{
		/// <summary>
		/// The base constructor has already run Bear's own createSprite and setBearPosition; this
		/// one returns that piece to the pool, creates the replacement and positions it again.
		/// </summary>
		public BearRocket(Point _from, Point _to) : base(_from, _to)
		{
			createSprite();
			setBearPosition();
		}

		private void createFishes()
		{
			for (int i = 0; i < 5; i++)
			{
				Fish fish = (Fish)PieceCreater.createPieceByConfigName(GridManager.Instance().pieceControl.getRandomType() + "_fish", from.x, from.y);
				fish.hitEffect = PIECE_EFFCT_TYPE.FISH_HIT_COLOR;
				fish.isHoldGrid = true;
				fish.noEffect = true;
				Vector3 targetPos = fish.getGameObject().transform.position;
				targetPos.x = m_piece.transform.position.x;
				targetPos.y = m_piece.transform.position.y;
				fish.getGameObject().transform.position = targetPos;
				LeanTween.delayedCall(0.2f, new Action(delegate
				{
					fish.onCrush("Special");
				}));
			}
			EffectManager.playWeeklyRocketCollectEffect(Common.getPiecePosition(x, y), true);
		}

		private void createSprite()
		{
			TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece, PREFAB_TYPE.PIECE);
			if (isBox)
			{
				m_piece = InstantiatePiece("hidden2_zs");
			}
			else
			{
				m_piece = InstantiatePiece("hidden1_zs");
			}
		}

		public override void onCrush(string origin)
		{
			base.onCrush(origin);
			createFishes();
			EffectManager.playWeeklyFireworkExplosiveEffect(m_piece.transform.position);
		}
	}
}
