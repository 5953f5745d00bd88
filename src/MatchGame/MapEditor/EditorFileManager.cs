/*
 * Map editor module that creates, loads and saves level and target files, and keeps the other
 * editor modules in step with them. Buttons on the editor canvas open a popup for a new level,
 * open one for loading a level, or save at once. The working data lives on the shared EditorMain
 * as level, levelname, target and targetname. Creating or loading replaces that data and then
 * tells the modules to refresh from it. Saving first asks every module to write its edits back,
 * then serializes both objects to .txt files under the application data folder. The static getters
 * read the same JSON from asset bundles instead of from disk.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Loxodon.Framework.Contexts;
using ClientCore;

namespace MatchGame.MapEditor
{
    public class EditorFileManager : EditorModuleBase
    {

        public EditorFileManager(EditorMain _main) : base(_main)
        {
            main = _main;

            createTitleUI();

            createButtons();

        }

        /// <summary>
        /// The buttons stack down the left edge at y -40, -80 and -120. Index 0 creates a level, 1
        /// loads one and 2 saves.
        /// </summary>
        void createButtons()
        {
            string[] pos_texts = { "新建", "读取", "保存" };
            for (int i = 0; i < pos_texts.Length; i++)
            {
                UIButton button = new UIButton(pos_texts[i], new Vector2(60, 30), new Vector3(60, -40 * (i + 1), 1f), new Vector2(0, 0.9416f), new Vector2(0f, 0.9416f), main.canvasParent);

                switch (i)
                {
                    case 0:
                        button.addOnClickListener(delegate
                        {
                            showNewLevelPopup();
                        });
                        break;

                    case 1:
                        button.addOnClickListener(delegate
                        {
                            showLoadLevelPopup();
                        });
                        break;

                    case 2:
                        button.addOnClickListener(delegate
                        {
                            saveLevel();
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// The blank level must be on main before the modules clear, refresh targets, update the
        /// level name and reset piece settings, because they read it from there.
        /// </summary>
        public void createLevel(string levelname)
        {
            main.level = getBlankJson();
            main.levelname = levelname;

            main.moduleManager.GetModule<EditorOneKeyManager>().clearAll();

            main.moduleManager.GetModule<EditorTargetManager>().refreshFromJson();

            main.moduleManager.GetModule<EditorLinkableManager>().updateLevelname();

            main.moduleManager.GetModule<EditorPieceControl>().resetSetting();
        }

        /// <summary>
        /// Always builds a blank target and never reads an existing target file.
        /// </summary>
        public void createTarget(string targetname)
        {
            main.target = getTargetJson();
            main.targetname = targetname;

            main.moduleManager.GetModule<EditorTargetManager>().refreshFromJson();
        }

        void createTitleUI()
        {
            //新建布局
            UIText instruction = new UIText("文件管理", 24, new Vector2(120, 30), new Vector3(80, 0f, 1f), new Vector2(0f, 0.9416f), new Vector2(0f, 0.9416f), main.canvasParent);
        }

        /// <summary>
        /// A new level is a 12-column by 9-row board with 4 piece layers, all zero. grid gets one
        /// "1" per cell, added only while layer 0 is filled, so it ends up 108 characters long (12
        /// x 9), row by row. The other item arrays start empty rather than null, so serialization
        /// and the modules see zero entries.
        /// </summary>
        public EditorModelLevel getBlankJson()
        {
            EditorModelLevel level = new EditorModelLevel();

            level.column = 12;
            level.row = 9;
            level.step = 0;
            level.weight = 0;
            level.star = new int[4];
            level.grid = string.Empty;
            level.piece = new EditorModelPieceLayer[4];

            for (int i = 0; i < level.piece.Length; i++)
            {
                level.piece[i] = new EditorModelPieceLayer();
                level.piece[i].row = new EditorModelPieceRow[level.row];

                for (int j = 0; j < level.row; j++)
                {
                    level.piece[i].row[j] = new EditorModelPieceRow();
                    level.piece[i].row[j].col = new int[level.column];

                    for (int k = 0; k < level.column; k++)
                    {
                        level.piece[i].row[j].col[k] = 0;

                        if (i == 0)
                        {
                            level.grid += "1";
                        }
                    }
                }
            }

            level.portal = new EditorModelPortal[0];
            level.hidden = new EditorModelHidden[0];
            level.conveyor = new EditorModelConveyorItem[0];
            level.gridObstacle = new EditorModelGridObstacleItem[0];
            level.target_common = new EditorModelPieceItem[0];
            return level;
        }

        /// <summary>
        /// Uses the same board layout as getBlankJson but fills only the piece layers, grid,
        /// target_common and hidden.
        /// </summary>
        public EditorModelTarget getTargetJson()
        {
            EditorModelTarget target = new EditorModelTarget();

            target.column = 12;
            target.row = 9;
            target.grid = string.Empty;
            target.piece = new EditorModelPieceLayer[4];

            for (int i = 0; i < target.piece.Length; i++)
            {
                target.piece[i] = new EditorModelPieceLayer();
                target.piece[i].row = new EditorModelPieceRow[target.row];

                for (int j = 0; j < target.row; j++)
                {
                    target.piece[i].row[j] = new EditorModelPieceRow();
                    target.piece[i].row[j].col = new int[target.column];

                    for (int k = 0; k < target.column; k++)
                    {
                        target.piece[i].row[j].col[k] = 0;

                        if (i == 0)
                        {
                            target.grid += "1";
                        }
                    }
                }
            }

            target.target_common = new EditorModelPieceItem[0];
            target.hidden = new EditorModelHidden[0];
            return target;
        }

        /// <summary>
        /// The name "-1" is mapped to level_temp. The JSON is read from the config/levels asset
        /// bundle, and an empty text is logged but still passed to JsonUtility.
        /// </summary>
        public static EditorModelLevel getLevelByName(string levelname, bool weeklyCache = false)
        {
            if (levelname == "-1")
            {
                levelname = "level_temp";
            }

            string levelPath = PathUtils.CombinePath(PathUtils.LevelsWWWPath, StringUtils.LinkText(levelname, ".txt"));

            ApplicationContext context = Context.GetApplicationContext();
            AssetBundleManager bundleMgr = context.GetService<AssetBundleManager>();
            TextAsset uintAsset = bundleMgr.LoadText("config/levels", levelPath);
            string json = uintAsset.text;
            if (string.IsNullOrEmpty(json))
            {
                ToolsFunctions.Log("Read level null:" + levelname);
            }

            return JsonUtility.FromJson<EditorModelLevel>(json);
        }

        /// <summary>
        /// Works like getLevelByName but reads from the targets path in the config/targets bundle.
        /// </summary>
        public static EditorModelTarget getTargetByName(string targetname, bool weeklyCache = false)
        {
            if (targetname == "-1")
            {
                targetname = "level_temp";
            }

            string targetPath = PathUtils.CombinePath(PathUtils.TargetsWWWPath, StringUtils.LinkText(targetname, ".txt"));

            ApplicationContext context = Context.GetApplicationContext();
            AssetBundleManager bundleMgr = context.GetService<AssetBundleManager>();
            TextAsset uintAsset = bundleMgr.LoadText("config/targets", targetPath);
            string json = uintAsset.text;

            if (string.IsNullOrEmpty(json))
            {
                ToolsFunctions.Log("Read level null:" + targetname);
            }

            return JsonUtility.FromJson<EditorModelTarget>(json);
        }

        public static EditorModelLevel getLevelByStr(string jsonStr)
        {
            return JsonUtility.FromJson<EditorModelLevel>(jsonStr);
        }


        /// <summary>
        /// Returns the path unchanged. Every disk path in this class passes through it before
        /// Application.dataPath is prefixed.
        /// </summary>
        string getLevelPath(string filePath)
        {
            return filePath;
        }

        public void loadLevel(string levelname)
        {
            Debug.Log("DEVUSERmain的level" +main.level);

            main.moduleManager.GetModule<EditorOneKeyManager>().clearAll();

            string readPath = PathUtils.CombinePath(PathUtils.LevelsWWWPath, StringUtils.LinkText(levelname, ".txt"));

            // Reads from disk under the data folder, not from the asset bundle used by
            // getLevelByName.
            string json = EditorFileUtils.ReadFile(Application.dataPath + "/" + getLevelPath(readPath));

            Debug.Log("DEVUSERmain的level" + main.level);
            main.level = JsonUtility.FromJson<EditorModelLevel>(json);

            // A level with fewer than 4 layers gets one zero-filled layer appended, sized to the
            // level's own rows and columns. Only one layer is added, so a 2-layer file ends up
            // with 3.
            if (main.level.piece.Length < 4)
            {
                List<EditorModelPieceLayer> pieceLayers = new List<EditorModelPieceLayer>(main.level.piece);
                EditorModelPieceLayer layer = new EditorModelPieceLayer();
                layer.row = new EditorModelPieceRow[main.level.row];
                for (int j = 0; j < main.level.row; j++)
                {
                    layer.row[j] = new EditorModelPieceRow();
                    layer.row[j].col = new int[main.level.column];

                    for (int k = 0; k < main.level.column; k++)
                    {
                        layer.row[j].col[k] = 0;
                    }
                }
                pieceLayers.Add(layer);
                main.level.piece = pieceLayers.ToArray();

            }

            // The name must be set before the modules refresh, and the refresh must come before
            // layer 1 is selected.
            main.levelname = levelname;

            //给每个module更新json
            refreshFromJsonToModules();

            //选中第一层
            main.moduleManager.GetModule<EditorLayerManager>().selectLayer(1);

            // Replaces main.target with a blank target named after the level, so a target file
            // saved earlier is not loaded here.
            createTarget(main.levelname);
        }

        public void refreshFromJsonToModules()
        {
            for (int i = 0; i < main.moduleManager.modules.Count; i++)
            {
                main.moduleManager.modules[i].refreshFromJson();
            }
        }

        public void saveLevel()
        {
            // The modules copy their edits into main.level and main.target first; without this
            // step the files would miss unsynced changes.
            updateJsonFromModules();

            string json = JsonUtility.ToJson(main.level);

            // The level and the target go to separate files named by levelname and targetname, and
            // each write replaces the whole file.
            string levelPath = PathUtils.CombinePath(PathUtils.LevelsWWWPath, StringUtils.LinkText(main.levelname, ".txt"));
            EditorFileUtils.WriteFile(UnityEngine.Application.dataPath + "/" + getLevelPath(levelPath), json);

            // target
            string targetJson = JsonUtility.ToJson(main.target);

            string targetPath = PathUtils.CombinePath(PathUtils.TargetsWWWPath, StringUtils.LinkText(main.targetname, ".txt"));
            EditorFileUtils.WriteFile(UnityEngine.Application.dataPath + "/" + getLevelPath(targetPath), targetJson);
        }

        void showLoadLevelPopup()
        {
            //读取布局
            UIPanel panel = new UIPanel(new Vector2(400, 300), new Vector3(0, 0, 1f), main.canvasParent);
            UIScrollView scrollview = new UIScrollView(new Vector2(300, 240), new Vector3(0, 20, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
            scrollview.setDirection(false, true);
            scrollview.setScrollVertical(true);
            scrollview.setCellSize(new Vector2(300, 40));
            string selectedLevel = "level_temp";
            // Lists the .txt level files found on disk in the levels folder.
            ArrayList files = EditorFileUtils.getDirecotryInfo(UnityEngine.Application.dataPath + "/" + PathUtils.LevelsWWWPath, ".txt", string.Empty);
            for (int i = 0; i < files.Count; i++)
            {
                UIPiece level = new UIPiece(files[i].ToString(), new Vector2(300, 40), new Vector3(0, 0, 0), new Vector2(0, 0), new Vector2(0, 0), scrollview.getGridTransform());
                level.setText(files[i].ToString());
                // Clicking an entry deselects every entry, marks this one and loads it at once,
                // leaving the panel open.
                level.addOnClickListener(delegate
                {
                    List<UIBase> items = scrollview.getItems();
                    for (int j = 0; j < files.Count; j++)
                    {
                        ((UIPiece)(items[j])).setSelected(false);
                    }
                    level.setSelected(true);
                    selectedLevel = level.getText();
                    loadLevel(selectedLevel);

                });

                scrollview.addItem(level);
            }

            UIInputField input_level = new UIInputField("关卡:", new Vector2(40, 30), new Vector2(100, 30), new Vector3(-100, -120, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());

            string[] pos_texts = { "读取", "关闭" };
            for (int i = 0; i < pos_texts.Length; i++)
            {
                UIButton button = new UIButton(pos_texts[i], new Vector2(60, 30), new Vector3(80 * i, -120, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());

                switch (i)
                {
                    case 0:
                        button.addOnClickListener(delegate
                        {
                            // An empty name loads nothing, but the panel closes either way.
                            if (!string.IsNullOrEmpty(input_level.getText()))
                            {
                                loadLevel(input_level.getText());
                            }
                            panel.destroy();
                        });
                        break;

                    case 1:
                        button.addOnClickListener(delegate
                        {
                            panel.destroy();
                        });
                        break;
                }
            }
        }


        void showNewLevelPopup()
        {
            UIPanel panel = new UIPanel(new Vector2(400, 300), new Vector3(0, 0, 1f), main.canvasParent);
            UIInputField input = new UIInputField("关卡名", new Vector2(60, 24), new Vector2(120, 30), new Vector3(0, 20, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());

            string[] pos_texts = { "新建", "关闭" };
            for (int i = 0; i < pos_texts.Length; i++)
            {
                // The two buttons sit at x -40 and 40.
                UIButton button = new UIButton(pos_texts[i], new Vector2(60, 30), new Vector3(-40 + 80 * i, -100, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());

                switch (i)
                {
                    case 0:
                        // Creates a level and a target under the typed name. The name is not
                        // checked here, so an empty name is passed on.
                        button.addOnClickListener(delegate
                        {
                            createLevel(input.getText());
                            createTarget(input.getText());
                            panel.destroy();
                        });
                        break;

                    case 1:
                        button.addOnClickListener(delegate
                        {
                            panel.destroy();
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// The reverse of refreshFromJsonToModules: each module, in list order, copies its state
        /// into main's JSON objects.
        /// </summary>
        public void updateJsonFromModules()
        {
            for (int i = 0; i < main.moduleManager.modules.Count; i++)
            {
                main.moduleManager.modules[i].updateToJson();
            }
        }
    }
}
