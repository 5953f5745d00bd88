/*
 * Root of the map editor. It finds the editor canvas and holds the level and target being edited.
 * It also owns the module manager through which every module reaches the others. Building it
 * creates all modules in a fixed order and reloads the last level if one is recorded. Layer 1 is
 * then selected on the board and in the piece filter, and the piece buttons are registered.
 */
using UnityEngine;

namespace MatchGame.MapEditor
{
    public class EditorMain{
        /// <summary>
        /// A field initializer, so it runs before the constructor; an object tagged EditorCanvas
        /// must exist by then.
        /// </summary>
        public Transform canvasParent = GameObject.FindGameObjectWithTag("EditorCanvas").transform;
        public string levelname;
        public EditorModelLevel level;
        public string targetname;
        public EditorModelTarget target;
        public EditorModuleManager moduleManager=new EditorModuleManager();
        public EditorMain()
        {
            initModules();
            init();
        }
        /// <summary>
        /// Runs after initModules, because every call here looks up a module that must already
        /// exist.
        /// </summary>
        private void init()
        {
            moduleManager.GetModule<EditorGridManager>().selectBoard(1);
            moduleManager.GetModule<EditorPieceManager>().pieecFilterForLayer(1);
            moduleManager.GetModule<EditorPieceManager>().RegisterButtonFunc();
        }
        private void initModules()
        {
            // Order matters: modules look each other up in their constructors, and GetModule
            // returns null for any not yet added. EditorGridManager needs EditorLayerManager's
            // gridParent, and EditorConveyorManager needs the piece and grid managers.
            moduleManager.AddModule<EditorFileManager>(new EditorFileManager(this));
            moduleManager.AddModule<EditorPieceManager>(new EditorPieceManager(this));
            moduleManager.AddModule<EditorLayerManager>(new EditorLayerManager(this));
            moduleManager.AddModule<EditorGridManager>(new EditorGridManager(this));
            moduleManager.AddModule<EditorLinkableManager>(new EditorLinkableManager(this));
            moduleManager.AddModule<EditorOneKeyManager>(new EditorOneKeyManager(this));
            moduleManager.AddModule<EditorTargetManager>(new EditorTargetManager(this));
            moduleManager.AddModule<EditorPieceControl>(new EditorPieceControl(this));
            moduleManager.AddModule<EditorPortalManager>(new EditorPortalManager(this));
            moduleManager.AddModule<EditorHiddenManager>(new EditorHiddenManager(this));
            moduleManager.AddModule<EditorConveyorManager>(new EditorConveyorManager(this));
            moduleManager.AddModule<EditorRungame>(new EditorRungame(this));
            moduleManager.AddModule<EditorPortManager>(new EditorPortManager(this));
            moduleManager.AddModule<EditorDigitalControl>(new EditorDigitalControl(this));

            moduleManager.AddModule<EditorGridObstacleManager>(new EditorGridObstacleManager(this));

            loadLastLevel();
        }
        private void loadLastLevel()
        {
            // An empty lastLevel means there is nothing to reload.
            if (EditorPieceConfig.lastLevel != string.Empty)
            {
                moduleManager.GetModule<EditorFileManager>().loadLevel(EditorPieceConfig.lastLevel);
            }
        }
    }
}
