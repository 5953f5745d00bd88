/*
 * Edits the level's piece spawn settings. Each of 23 piece kinds gets an icon, a count field, a
 * top field and an include toggle, laid out in parallel columns. The arrays list (prefab names),
 * list_id (table ids) and the three UI arrays share indices, so index i in each refers to the same
 * piece. refreshFromJson maps each saved piece id to a prefab path through the piece or obstacle
 * table and fills that column. updateToJson writes one entry per checked toggle.
 */
using System;
using System.Linq;
using ClientCore;
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Contexts;
using UnityEngine;

namespace MatchGame.MapEditor
{
    public class EditorPieceControl : EditorModuleBase
    {
        private UIInputField[] inputs;
        private UIInputField[] inputTop;
        /// <summary>
        /// Prefab names in display order; a name's position sets its column and must match the same
        /// position in list_id.
        /// </summary>
        private string[] list ={"blue","green","orange","purple","red","yellow","mouse_2","wifi_1","wifi_2","wifi_3","gasfish_2",
            "blue_digitalBomb","green_digitalBomb","orange_digitalBomb","purple_digitalBomb","red_digitalBomb","yellow_digitalBomb",
            "blue_crystalBall","green_crystalBall","orange_crystalBall","purple_crystalBall","red_crystalBall","yellow_crystalBall"};

        /// <summary>
        /// Table ids parallel to list: index 6, "mouse_2", pairs with 382, and index 11,
        /// "blue_digitalBomb", pairs with 71.
        /// </summary>
        public int[] list_id ={1,2,3,4,5,6,382,171,172,173,392,
            71,72,73,74,75,76,
            81,82,83,84,85,86};
        private UIToggle[] toggles;

        public EditorPieceControl(EditorMain main) : base(main) {
            // 23 equals list.Length; adding a piece to list also needs these sizes raised.
            inputs = new UIInputField[23];
            toggles = new UIToggle[23];
            inputTop = new UIInputField[23];
            createUI();
            createInput();
            createToggles();
            createTop();
        }

        private void createImage(string name,int index) {
            // Icons are 50 units apart from x = -480, so index 22 lands at 620.
            new UIImage(new Color(1,1,1,1),new Vector2(40,40),new Vector3(-480 + index*50,-350f,0f),new Vector2(0.5f,0.5f),new Vector2(0.5f,0.5f),main.canvasParent).setSprite(name);
        }

        private void createTop() {
            for (var i = 0; i < list.Length; i++) {
                // Top fields use a wider 70-unit spacing from x = -700, so they do not line up
                // with the icon columns.
                inputTop[i] = new UIInputField(string.Empty, new Vector2(0,0), new Vector2(60,30),new Vector3(-700+i*70,-300,0),new Vector2(0.5f,0.5f),new Vector2(0.5f,0.5f),main.canvasParent);
            }
            for (var i = 0; i < inputTop.Length; i++)
            {
                inputTop[i].gameObject.SetActive(false);
            }
            // Only indices 11 to 16, the six digitalBomb entries, keep their top field visible;
            // its text is saved as bombCount.
            for (var i = 11; i < 17; i++)
            {
                inputTop[i].gameObject.SetActive(true);
            }
        }

        private void createInput() {
            for (int i = 0; i < list.Length; i++) {
                // Count fields share the icons' 50-unit column spacing, 40 units below them.
                inputs[i] = new UIInputField(string.Empty, new Vector2(0,0), new Vector2(40,30),new Vector3(-480+i*50,-390,0),new Vector2(0.5f,0.5f),new Vector2(0.5f,0.5f),main.canvasParent);

            }
        }

        private void createToggles() {
            for (var i = 0; i < list.Length; i++) {
                toggles[i] = new UIToggle(string.Empty,24, new Vector2(30,30),new Vector3(-470+i*50,-420,0),new Vector2(0.5f,0.5f),new Vector2(0.5f,0.5f),main.canvasParent);
            }
        }

        private void createUI() {
            new UIText("棋子机率方差",20,new Vector2(120,30),new Vector3(-600,-400,1),new Vector2(0.5f,0.5f),new Vector2(0.5f,0.5f),main.canvasParent);
            for (int i = 0; i < list.Length; i++) {
                createImage(list[i],i);
            }
        }

        public override void refreshFromJson() {
            // Every toggle is unchecked first, so pieces missing from the saved settings end up
            // excluded; their input text is left as it was.
            for (var i = 0; i < list.Length; i++)
                toggles[i].setChecked(false);
            for (var i = 0; i < main.level.piece_setting.Length; i++) {
                var item = main.level.piece_setting[i];
                //find the index
                string path = string.Empty;

                // The path comes from the piece table, and the obstacle table overrides it when
                // the id appears in both.
                if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(item.piece)){
                    path = TSingleton<TableDB>.Singleton.PieceTable[item.piece].m_PiecePrefab;
                }
                if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(item.piece))
                {
                    path = TSingleton<TableDB>.Singleton.ObstacleTable[item.piece].m_ObstaclePath;
                }
                // The column is found by matching the prefab path; if no name matches, IndexOf
                // returns -1 and the array access below throws.
                int index = list.ToList().IndexOf(path);
                inputs[index].setText(item.count.ToString());
                inputTop[index].setText(item.bombCount);
                toggles[index].setChecked(true);
            }
        }


        /// <summary>
        /// Sets every count and top field to "1" and includes only the first six entries, the plain
        /// colors.
        /// </summary>
        public void resetSetting() {
            for (var i = 0; i < list.Length; i++){
                toggles[i].setChecked(false);
                inputs[i].setText("1");
                inputTop[i].setText("1");
            }
            toggles[0].setChecked(true);
            toggles[1].setChecked(true);
            toggles[2].setChecked(true);
            toggles[3].setChecked(true);
            toggles[4].setChecked(true);
            toggles[5].setChecked(true);
        }

        public override void updateToJson() {
            // The first pass counts checked toggles so the array is sized exactly. The second
            // fills it in column order, so checking columns 0, 1 and 11 gives three entries with
            // ids 1, 2 and 71.
            int len = 0;
            for (int i = 0; i < list.Length; i++) {
                if(toggles[i].isChecked())
                    len ++;
            }
            main.level.piece_setting = new EditorModelPieceItem[len];
            len = 0;
            for (int i = 0; i < list.Length; i++) {
                if(toggles[i].isChecked()) {
                    // The count is parsed with StringToInt, while bombCount keeps the raw field
                    // text.
                    main.level.piece_setting[len] = new EditorModelPieceItem{ piece = list_id[i], count = StringUtils.StringToInt(inputs[i].getText()),bombCount = inputTop[i].getText() };
                    len++;
                }
            }
        }
    }
}
