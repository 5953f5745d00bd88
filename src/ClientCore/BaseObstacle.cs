/*
 * Base for board obstacles: a piece with hit points, a fixed type of 100 and one sprite per hp
 * level. onCrush adds score for each hit, refreshPiece shows the sprite for the current hp, and
 * onDisappear removes the object and clears whichever grid layer held it.
 */
using System;
using ClientCore;
using ClientCore.MatchGame.Piece;
using UnityEngine;

namespace ClientCore
{
	public class BaseObstacle : BasePiece
	{
		protected SpriteList blh;
		protected float disappearTime = Constants.pieceDisappearTime;

		public BaseObstacle(int _x, int _y, int _hp)
		{
			this.x = _x;
			this.y = _y;
			this.hp = _hp;
			this.isObstacle = true;
			this.setType(100);
			this.createPiece();
			this.initObstacleScore();
		}

		public override void createPiece()
		{
			base.createPiece();
			// Null-safe like BasePiece.createPiece: Shield makes its object after this base constructor runs.
			if (this.m_piece != null) this.blh = this.m_piece.GetComponent<SpriteList>();
		}

		/// <summary>
		/// The score comes from score_obstacle at index hp-1, and only when hp is from 1 to below the
		/// table's length; otherwise obstacleScore is left unchanged. Example: hp 2 reads entry 1.
		/// </summary>
		private void initObstacleScore()
		{
			if (this.hp < 1 || this.hp >= Constants.score_obstacle.Length) return;
			this.obstacleScore = Constants.score_obstacle[this.hp - 1];
		}

		public override void onCrush(string origin)
		{
			base.onCrush(origin);
			
			string[] info = new string[]{this.name, "1", this.x.ToString(), this.y.ToString()};
			GridManager.Instance().targetManager.addScore(Constants.score_obstacle_per_hp, info);
		}

		protected void onDisappear()
		{
			if (this is Lock)
			{
				UnityEngine.Debug.Log("Lock disappear:" + this.ToString());
			}
			if (LeanTween.isTweening(this.m_piece)) LeanTween.cancel(this.m_piece);
			if (this.layer == "middle")
			{
				// Mouse and gasfish middle pieces are destroyed and cleared from their cell at
				// once, not after the shrink.
				if (this.name == "mouse" || this.name == "gasfish")
				{
					UnityEngine.Object.Destroy(this.m_piece);
					GridManager.Instance().m_grids[this.x, this.y].middlePiece = null;
				}
			}
			LeanTween.scale(this.m_piece, new Vector3(0.0f, 0.0f, 1.0f), this.disappearTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
			{
				UnityEngine.Object.Destroy(this.m_piece);
				if (this.layer == "middle")
				{
					GridManager.Instance().m_grids[this.x, this.y].middlePiece = null;
				}
			});
			// Top and bottom layers are cleared at once; only the top layer notifies the grid.
			if (this.layer == "top")
			{
				GridManager.Instance().m_grids[this.x, this.y].topPiece = null;
				GridManager.Instance().m_grids[this.x,this.y].onPieceCrush("top");
			}
			if (this.layer == "bottom")
			{
				GridManager.Instance().m_grids[this.x, this.y].bottomPiece = null;
			}
			this.playDisappearEffect();
		}

		public virtual void playDisappearEffect()
		{
		}

		/// <summary>
		/// For hp above 0, the sprite is sprites[hp-1] and pieceColor is the name plus "_" plus hp,
		/// so hp 3 gives index 2 and suffix "_3". Without a SpriteList, the GameObject is
		/// destroyed.
		/// </summary>
		public virtual void refreshPiece()
		{
			if (this.blh != null)
			{
				if (this.hp > 0)
				{
					this.pieceColor = this.name + "_" + this.hp;
					this.spriteRender.sprite = blh.sprites[this.hp-1];
				}
			}
			else
			{
				if (this.m_piece != null) UnityEngine.Object.Destroy(this.m_piece);
			}
		}
	}
}
