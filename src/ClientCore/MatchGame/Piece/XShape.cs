/*
 * Builds an X-pattern special piece that hides its own sprite and shows three child effects
 * instead: a light, an arrow hint and a background, each named after the piece's color. The
 * effects are parented to the piece's game object so they move with it. refreshPiece rebuilds all
 * three, and setEffectActive shows or hides them together. Crushing sends an X event from the
 * piece's cell and plays the X effect unless noEffect is set.
 */
using UnityEngine;
using ClientCore;

namespace ClientCore.MatchGame.Piece {
    public class XShape : NormalPiece {
        GameObject arrow;
        GameObject effect;
        GameObject effectbg;

        public XShape(int _x, int _y, string color) : base(_x, _y, color)
        {
            name = "xshape";
            specialScore = Constants.score_special_xshape;
            getGameObject().GetComponent<SpriteRenderer>().enabled = false;
            createLight();
            createArrow();
            createEffectBg();
        }

        void createArrow()
        {
            arrow = EffectManager.initEffectByName("E_Xxiao_tishi");
            // The arrow is offset -0.1 on z while the background is offset +0.1, placing them on
            // opposite sides of the piece in depth.
            arrow.transform.position = getGameObject().transform.position + new Vector3(0, 0, -0.1f);
            arrow.transform.SetParent(getGameObject().transform);
        }

        void createEffectBg()
        {
            effectbg = EffectManager.initEffectByName("E_xiaochutishi_yuansudi_" + Constants.normal_colors_in_effects[Type()]);
            effectbg.transform.position = getGameObject().transform.position + new Vector3(0, 0, 0.1f);
            effectbg.transform.SetParent(getGameObject().transform);
        }

        private void createLight()
        {
            effect = EffectManager.initEffectByName("E_saoguangtishi_" + Constants.normal_colors_in_effects[Type()]);
            effect.transform.position = getGameObject().transform.position;
            effect.transform.SetParent(getGameObject().transform);
        }

        public override void createPiece()
        {
            m_piece = BasePiece.InstantiatePiece(pieceColor);
            setPosition(x, y);
        }

        void destroyEffect()
        {
            GameObject.Destroy(effect);
            GameObject.Destroy(arrow);
            GameObject.Destroy(effectbg);
        }

        public override void onCrush(string origin)
        {
            // The isCrushing check runs before base.onCrush, so a piece that is already crushing
            // sends no second event or effect.
            if (!isCrushing)
            {
                base.onCrush(origin);
                if (!noEffect)
                {
                    SendEvent.sendEventToX(x, y, "Xshape", pieceColor);
                    EffectManager.playXshapeEffect(Common.getPiecePosition(x, y), true);
                    EffectManager.playXshapeEffect(Common.getPiecePosition(x, y), false);
                }
            }
        }

        public override void refreshPiece()
        {
            // Destroying first keeps old effects from stacking; recreating reads Type() again, so
            // a color change gets matching effect names.
            destroyEffect();
            createLight();
            createArrow();
            createEffectBg();
        }

        public override void setEffectActive(bool active)
        {
            effect.SetActive(active);
            arrow.SetActive(active);
            effectbg.SetActive(active);
        }
    }
}
