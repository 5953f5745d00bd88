/*
 * Tracks chained matches during a cascade and gives feedback for them. addCombo raises comboCount
 * and plays a rising sound once it passes 1. commitCombo turns a count above 3 into a pooled
 * praise effect that scales, despawns itself and resets the count. The static comboAnimations list
 * holds effects still on screen so ClearComboAnimations can despawn them all. Once the level
 * target is finished, addCombo only resets and commitCombo does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cross;

namespace ClientCore
{
	public class ComboManager
	{
		/// <summary>
		/// Starts at -1, but resetCombo sets 0, so the first addCombo(1) gives 0 initially and 1
		/// after any reset.
		/// </summary>
		private int comboCount = -1;
		public bool isComboTween = false;
		IList<string> imageList = new List<string>{"good", "great", "amazing", "excellent", "unbelievable"};
		public ComboManager() {}

		public void addCombo(int conut)
		{
			if (GridManager.Instance().targetManager.isFinishTarget)
			{
				resetCombo();
				return; //游戏已结束，不执行后面的逻辑
			}
			this.comboCount += conut;
			if (this.comboCount > 1)
			{
				// Count 2 gives num 1 and audio 16, count 7 gives audio 21, and any higher count
				// stays at 21.
				int num = (this.comboCount <= 7) ? (this.comboCount - 1) : 6;
				GSoundManager.instance.PlayAudio(15 + num, 0f, false);
			}
		}

		private static List<GameObject> comboAnimations = new List<GameObject>();

		public static void ClearComboAnimations()
		{
			for(int i = 0; i < comboAnimations.Count; i++)
			{
				PrefabPoolManager.Singleton.DespawnObject(comboAnimations[i], PREFAB_TYPE.EFFECT);
			}
			comboAnimations.Clear();
		}

		public void commitCombo()
		{
			if (comboCount > 3 && !GridManager.Instance().targetManager.isFinishTarget)
			{
				// Count 4 gives sound 61 and image "good" (index 0), count 8 gives sound 65 and
				// index 4, and above 8 both are capped at 65 and index 4; comboCount is
				// overwritten with that image index until resetCombo runs.
				int soundIndex = comboCount <= 8 ? 57 + comboCount : 65;				
				comboCount = comboCount <= 8 ? comboCount - 4 : 4;
				float z = -8f;
				GameObject animation = PrefabPoolManager.Singleton.SpawnObject(this.imageList[comboCount], PREFAB_TYPE.EFFECT, 1);
				if(animation != null)
				{
					comboAnimations.Add(animation);
					isComboTween = true;
					Vector3 endValue = Vector3.zero;
					Vector3 to = Vector3.zero;
					endValue = new Vector3(1f, 1f, z);
					to = new Vector3(1.5f, 1.5f, z);
					LeanTween.scale(animation, endValue, 0.967f).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{		
						if (comboAnimations.Remove(animation))
						{
							PrefabPoolManager.Singleton.DespawnObject(animation, PREFAB_TYPE.EFFECT);
						}
						isComboTween = false;
					});
					GSoundManager.instance.PlayAudio(soundIndex, 0f, false);
					resetCombo();
				}				
			}
		}

		public int getCombo()
		{
			// Weekly levels of weekly_type 1 always report a combo of 1, whatever the real count.
			if (GridManager.Instance().getLevelConfig().m_TargetType == TARGET_TYPE.WEEKLY && GridManager.Instance().getLevelConfig().getRawConfig().weekly_type == 1) {
				return 1;
			}
			return comboCount;
		}

		public void resetCombo()
		{
			this.comboCount = 0;
		}

	}


}
