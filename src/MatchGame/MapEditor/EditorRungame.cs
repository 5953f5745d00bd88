/*
 * Adds three buttons that hand the edited level to the game for a test run. The first sits on the
 * editor canvas and calls runGame. runGame saves the level, updates it in the level manager and
 * enters scene 3 with its number. It then hides the editor canvas and enables the other two
 * buttons, which sit on the Canvas/EditorGame canvas.
 */
using ClientCore;
using UnityEngine;

namespace MatchGame.MapEditor
{
	public class EditorRungame : EditorModuleBase
	{
		private UIButton btn_edit;

		private UIButton btn_restart;

		public Transform editorGameCanvasParent;

		public EditorRungame(EditorMain main)
			: base(main)
		{
			// Needs an object at Canvas/EditorGame in the scene, since the second and third
			// buttons are parented to it.
			editorGameCanvasParent = GameObject.Find("Canvas/EditorGame").transform;
			createButtons();
		}

		private void adjustUI()
		{
			GameObject.Find("Canvas/UIWindowRoot/UIGame").transform.localPosition = new Vector3(0f, 140f, 0f);
			GameObject.Find("Canvas/UIWindowRoot/UIGame/BG_TOP").transform.localPosition = new Vector3(0f, 220f, 0f);
			GameObject.Find("Canvas/UIWindowRoot/UIGame/BG_TOP").transform.localScale = new Vector3(1f, 0.6f, 1f);
			GameObject.Find("Canvas/UIWindowRoot/UIGame/BG_Bottom").transform.localPosition = new Vector3(0f, -140f, 0f);
			GameObject.Find("Canvas/UIWindowRoot/UIGame/BG_TOP/Step").transform.localPosition = new Vector3(600f, -190f, 0f);
			GameObject.Find("Canvas/UIWindowRoot/UIGame/BG_TOP/Level").transform.localPosition = new Vector3(-500f, -40f, 0f);
		}

		private void backToEditor()
		{
		}

		private void createButtons()
		{
			string[] array = new string[3]
			{
				"运行",
				"编辑",
				"重置"
			};
			for (int i = 0; i < array.Length; i++)
			{
				// The buttons sit 60 left of the bottom-right anchor, at heights 200, 160 and 120.
				UIButton uIButton = new UIButton(array[i], new Vector2(60f, 30f), new Vector3(-60f, 200 - 40 * i, 1f), new Vector2(1f, 0f), new Vector2(1f, 0f), (i != 0) ? editorGameCanvasParent : main.canvasParent);
				switch (i)
				{
				case 0:
					uIButton.addOnClickListener(delegate
					{
						runGame();
					});
					break;
				case 1:
					uIButton.addOnClickListener(delegate
					{
						backToEditor();
					});
					uIButton.setEnable(false);
					btn_edit = uIButton;
					break;
				case 2:
					uIButton.addOnClickListener(delegate
					{
						restartGame();
					});
					uIButton.setEnable(false);
					btn_restart = uIButton;
					break;
				}
			}
		}

		private void restartGame()
		{
		}

		private void runGame()
		{
			main.moduleManager.GetModule<EditorFileManager>().saveLevel();
			// The temporary level name maps to -1, and any other name is parsed as a number; a
			// level named 12 gives 12.
			int num = (!(main.levelname == "level_temp")) ? StringUtils.StringToInt(main.levelname) : (-1);
			TSingleton<LevelManager>.Singleton.UpdateLevel(num);
			TSingleton<global::ClientCore.Scene>.Singleton.EnterScene(3, num);
			((Component)main.canvasParent).gameObject.SetActive(false);
			btn_restart.setEnable(true);
			btn_edit.setEnable(true);
			EditorPieceConfig.lastLevel = main.levelname;
		}
	}
}
