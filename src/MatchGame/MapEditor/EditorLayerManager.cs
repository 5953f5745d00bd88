/*
 * Builds the layer-selection panel: a title, one button per board layer and a status label. A
 * click shows the button's caption in the status and turns that caption back into its index.
 * selectLayer passes the index to the grid module to switch boards and to the piece module to
 * filter the palette. reselectLayer repeats the stored choice after other modules change the
 * board.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace MatchGame.MapEditor {
    public class EditorLayerManager : EditorModuleBase {
        public Transform gridParent;
        public int layerSelected;
        public UIText txtStatus;

        public EditorLayerManager(EditorMain main) : base(main) {
            createTitle();
            createButtons();
            createStatus();
            gridParent = main.canvasParent;
        }

        public void createButtons() {
            string[] btn_texts = {"上层","中层","下层","底层","虫洞","入口","埋藏","传送带","格子层"};
            for (int i = 0; i < btn_texts.Length; i++) {

                // Buttons stack downward 40 units apart from y = -200, so index 0 sits at -200 and
                // index 8 at -520.
                UIButton btn = new UIButton(btn_texts[i], new Vector2(60,30), new Vector3(60,-200-40*i,1),new Vector2(0,1-0.0584f),new Vector2(0,1-0.0584f),  main.canvasParent);
                btn.addOnClickListener(() => {
                    txtStatus.setText("当前:" + btn.getText());
                    // The index comes from a caption lookup, so captions must stay distinct; the
                    // first button gives 0.
                    selectLayer(btn_texts.ToList().IndexOf(btn.getText()));
                });
            }
        }

        public void createStatus() {
            txtStatus = new UIText("当前:",24, new Vector2(120,30), new Vector3(200,-580,1)  ,new Vector2(0,1-0.0584f),new Vector2(0,1-0.0584f),  main.canvasParent);
        }

        public void createTitle() {
            new UIText("层级管理",24, new Vector2(120,30), new Vector3(80,-160,1)  ,new Vector2(0,1-0.0584f),new Vector2(0,1-0.0584f),  main.canvasParent);
        }

        /// <summary>
        /// Other modules call this after bulk clears to redraw the current layer.
        /// </summary>
        public void reselectLayer() {
            selectLayer(layerSelected);
        }

        public void selectLayer(int layer) {
            main.moduleManager.GetModule<EditorGridManager>().selectBoard(layer);
            layerSelected = layer;
            main.moduleManager.GetModule<EditorPieceManager>().pieecFilterForLayer(layerSelected);
        }
    }
}
