/*
 * Puts two labels near the top of the canvas, a connectivity readout and the current level name.
 * The name is refreshed from main.levelname whenever the level is reloaded from JSON.
 */
using ClientCore;
using UnityEngine;

namespace MatchGame.MapEditor
{
    public class EditorLinkableManager : EditorModuleBase
    {
        private UIText txtLinkable;
        private UIText txtLevelname;
        public EditorLinkableManager(EditorMain main) : base(main) {
            this.main = main;
            createTitleUI();
            createLinkableUI();
        }

        private void createLinkableUI() {
            txtLinkable = new UIText("实时连通度:",24,new Vector2(220,30),new Vector3(300,0,1),new Vector2(0,0.9416f),new Vector2(0,0.9416f),main.canvasParent);
            // The prefix applies only to later setText calls, so the text passed to the
            // constructor is not shown twice.
            txtLinkable.setPrefix("实时连通度:");
        }

        private void createTitleUI() {
            txtLevelname = new UIText(string.Empty,24,new Vector2(220,30),new Vector3(300,-30,1),new Vector2(0,0.9416f),new Vector2(0,0.9416f),main.canvasParent);
            txtLevelname.setPrefix("当前关卡:");
        }

        public override void refreshFromJson() {
            updateLevelname();
        }

        public void updateLevelname() {
            txtLevelname.setText(main.levelname);
        }
    }
}
