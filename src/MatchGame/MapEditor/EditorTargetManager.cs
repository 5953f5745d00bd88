/*
 * Edits the pass conditions: four star thresholds, the step count and a weight. It also hosts its
 * own module manager holding the common and fallen target sub-editors. refreshFromJson fills the
 * inputs from the level and then refreshes each sub-editor. updateToJson writes the inputs back
 * and then lets each sub-editor write. Sub-editors call registerToggle so their toggles share one
 * ToggleGroup.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
    public class EditorTargetManager : EditorModuleBase
    {
        private UIInputField[] inputs;
        private UIBase toggleGroup;
        public EditorModuleManager moduleManager;

        public EditorTargetManager(EditorMain main) : base(main) {
            // Six fields in names order: indices 0 to 3 are stars, 4 is steps and 5 is weight.
            inputs = new UIInputField[6];
            createStarUI();
            initToggleGroup();
            // initToggleGroup runs first, so the group exists by the time a sub-editor holding
            // this manager can call registerToggle.
            initModules();
        }

        private void createStarUI() {
            new UIText("过关判定",24,new Vector2(120,30),new Vector3(40,-40,1),new Vector2(0.5f,1),new Vector2(0.5f,1),main.canvasParent);
            string[] names = {"1星","2星","3星","4星","步数","权重"};
            for (int i = 0; i < names.Length; i++) {
                // Fields step down 40 units from y = -90, so the weight field sits at -290.
                inputs[i] = new UIInputField(names[i],new Vector2(60,24),new Vector2(80,30),new Vector3(40,-90-40*i,0),new Vector2(0.5f,1),new Vector2(0.5f,1),main.canvasParent);
            }
        }

        private void initModules() {
            moduleManager = new EditorModuleManager();
            moduleManager.AddModule<EditorTargetCommon>(new EditorTargetCommon(main,this));
            moduleManager.AddModule<EditorTargetFallen>(new EditorTargetFallen(main,this));
        }

        private void initToggleGroup() {
            toggleGroup = new UIBase();
            // The group comes from a MapEditor prefab; registerToggle expects a ToggleGroup
            // component on its root.
            toggleGroup.initUI("MapEditor","UIToggleGroup");
            toggleGroup.setParent(main.canvasParent);
        }
        public override void refreshFromJson() {
            updateInputs();
            for (int i = 0; i < moduleManager.modules.Count; i++) {
                moduleManager.modules[i].refreshFromJson();
            }
        }

        public void registerToggle(UIToggle toggle) {
            // The toggle is linked to the group from both sides so the group can keep at most one
            // of its toggles on.
            toggle.setToggleGroup(toggleGroup.getTransform().GetComponent<ToggleGroup>());
            toggleGroup.getTransform().GetComponent<ToggleGroup>().RegisterToggle(toggle.getToggle());
        }

        public void updateInputs() {
            for (int i = 0; i < 4; i++) {
                // level.star must hold at least four values, or this indexing throws.
                inputs[i].setText(main.level.star[i].ToString());
            }
            inputs[4].setText(main.level.step.ToString());
            inputs[5].setText(main.level.weight.ToString());
        }

        public override void updateToJson() {
            for (int i = 0; i < 4; i++) {
                // Values are written into the existing star array in place, so it must already
                // have four slots.
                main.level.star[i] = StringUtils.StringToInt(inputs[i].getText());
            }
            main.level.step = StringUtils.StringToInt(inputs[4].getText());
            main.level.weight = StringUtils.StringToInt(inputs[5].getText());
            for (int i = 0; i < moduleManager.modules.Count; i++) {
                moduleManager.modules[i].updateToJson();
            }
        }
    }
}
