/*
 * Turns a bomb into an area blast whose strength comes from its id, 11 to 14. On creation it plays
 * an arming animation and registers its particle systems by cell. When crushed it feeds the
 * rainbow meter through a flying energy effect and pays gold once the target is met and the
 * rainbow phase is over. It then plays the blast effect and sound, sends Striped events to a
 * square area, starts the board ripple and adds energy.
 */
namespace ClientCore.MatchGame.Piece {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	
	public class Bomb : NormalPiece {
		
		private ExplosionRange _explosionRange;
		
		private List<Vector2> list = new List<Vector2>();
		
		private uint timeId;
		
		public Bomb(int _x, int _y, string color) : 
				base(_x, _y, color) {
			name = "striped";
			specialScore = Constants.score_special_striped;
			_explosionRange = ((ExplosionRange)(id));
            m_piece.GetComponentInChildren<Animator>().SetInteger("State", 5);
            // moveZ to 0 acts as a 0.65 second timer; when it finishes, the animator moves from
            // state 5 to state 6.
            LeanTween.moveZ(m_piece, 0, 0.65f).setOnComplete(()=> { m_piece.GetComponentInChildren<Animator>().SetInteger("State", 6); });

            AddDic();
		}

        /// <summary>
        /// Collects the bomb's child particle systems into createManager._dicParticle under the key
        /// (x, y), creating the list for the first one.
        /// </summary>
        void AddDic()
        {
            List<ParticleSystem> ps = new List<ParticleSystem>();
            foreach (ParticleSystem ip in m_piece.GetComponentsInChildren<ParticleSystem>())
            {

                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(this.x, this.y))==true)
                {
                    GridManager.Instance().createManager._dicParticle[new Vector2(this.x, this.y)].Add(ip);
                }
                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(this.x, this.y)) == false)
                {
                    ps.Add(ip);
                    GridManager.Instance().createManager._dicParticle.Add(new Vector2(this.x, this.y), ps);
                }
                
                            
            }
        }

		public override void onCrush(string origin) {
			if ((isCrushing == false)) {
	            if (PlayerData.instance.IsJuiceActiveOpen)
	            {                 
	                EffectManager.playFlyingEffect(Common.getPiecePosition(x, y), new Vector3(7.8f, -0.9f, 0f), "E_nengliang_huishou", null, delegate(System.Object obj) {

	                });
	            }
				base.onCrush(origin);
                if (!this.noEffect)
                {
                    if (!TSingleton<ItemManager>.Singleton.isRainbowOver)
                    {
                        EffectManager.playFlyingEffect(Common.getPiecePosition(x, y), GamePanelControl.instance.nengliangImage.transform.position, "E_nengliang_huishou", null, delegate(System.Object obj)
                        {
                            // Runs when the energy effect arrives. Ids 11, 12, 13 and 14 add 0.15,
                            // 0.25, 0.35 and 0.45 to rainbowCount and each counts one bomb use.
                            // From the second use on, each arrival adds 0.05 more, so a second
                            // id-12 bomb adds 0.30.
                            if (id == 12)
                            {
                                TSingleton<ItemManager>.Singleton.rainbowCount += 0.25f;
                                TSingleton<ItemManager>.Singleton.useBombCount += 1;
                            }
                            if (id == 13)
                            {
                                TSingleton<ItemManager>.Singleton.rainbowCount += 0.35f;
                                TSingleton<ItemManager>.Singleton.useBombCount += 1;
                            }
                            if (id == 14)
                            {
                                TSingleton<ItemManager>.Singleton.rainbowCount += 0.45f;
                                TSingleton<ItemManager>.Singleton.useBombCount += 1;
                            }
                            if (id == 11)
                            {
                                TSingleton<ItemManager>.Singleton.rainbowCount += 0.15f;
                                TSingleton<ItemManager>.Singleton.useBombCount += 1;
                            }
                            if (TSingleton<ItemManager>.Singleton.useBombCount >= 2)
                            {
                                TSingleton<ItemManager>.Singleton.rainbowCount += 0.05f;
                            }
                            EffectManager.playEndEffect(GamePanelControl.instance.nengliangImage.transform.position, "E_nengliang_huishou_hit", delegate ()
                            {

                            });
                        });
						
                    }
					
					// Gold is paid only after the target is met and the rainbow phase is over;
					// larger ids read larger reward columns from the level's gold row.
					if( gridManager.targetManager.isFinishTarget && TSingleton<ItemManager>.Singleton.isRainbowOver){
						if(id == 11)
						{
							FinishGold(TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardLittle);
						}
						if(id == 12)
						{
							FinishGold(TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardSmall);
						}
						if(id == 13)
						{
							FinishGold(TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardMiddle);
						}
						if(id == 14)
						{
							FinishGold(TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardLarge);
						}
					}
					
					
					// id - 10 gives effect size 1 to 4.
					EffectManager.playStripedEffect(Common.getPiecePosition(x, y), true, (id - 10));
 
					// Ids 11 to 14 play sounds 29 to 32.
					GSoundManager.instance.PlayAudio(29 + (id - 11), 0, false);
					// Range 1 to 4: id 11 gives 1 and id 14 gives 4. The same value sizes the
					// ripple.
					int range = 2 + (id - 12);					
					list = SendEvent.sendEventToRoundEx(x, y, range, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());
					
                    // Row is y and column is x, matching StartShake's parameter order.
                    RoundShakeManager.instance.StartShake(y, x, range);

 					// Ids 11 to 14 add energy 15, 25, 35 and 45.
 					GridManager.instance.targetManager.addEnegry( 25 + 10*(id - 12));                                    
				}
			}
		}

        /// <summary>
        /// Spawns count coins 0.1 seconds apart, using a zero-length tween on the board object only
        /// as a delay timer. All coins share isAdd, so the first to land adds the whole count to
        /// levelRewardCount and refreshes the text. With count 5, coins start at 0 to 0.4 seconds
        /// and the total rises by 5 once; count 0 spawns nothing.
        /// </summary>
        void FinishGold(int count)
        {
            bool isAdd = true;
            for (int i = 0; i < count; i++)
            {
                float t = 0.1f * i;                                
                LeanTween.moveZ(GameObject.Find("board"), 0f, 0f).setOnComplete(() => {
                    EffectManager.playGoldFlyingEffect(Common.getPiecePosition(x, y), GamePanelControl.instance.GoldImage.transform.position, delegate ()
                    {
                        if (isAdd)
                        {
                            isAdd = false;
                            TSingleton<GoodsManager>.Singleton.levelRewardCount += count;                            
                            GamePanelControl.instance.rewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
                        }
                    });
                }).delay =t;
            }
        }
		
		/// <summary>
		/// Empty override: the base refresh never runs for bombs.
		/// </summary>
		public override void refreshPiece() {
			
		}
		
		/// <summary>
		/// Empty override: effect toggling is ignored for bombs.
		/// </summary>
		public override void setEffectActive(bool active) {

		}
	}
}
