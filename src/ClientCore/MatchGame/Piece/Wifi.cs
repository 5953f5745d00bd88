/*
 * Runs a layered obstacle whose hit points choose its sprite, with a shaking crush effect on every
 * hit. onCrush calls the base handler and plays a sound. It then removes the piece once hp is
 * zero, or refreshes the sprite while hp remains. isCrushing blocks a second removal while the
 * final effect plays.
 */
using ClientCore;
using UnityEngine;

namespace ClientCore.MatchGame.Piece {
    public class Wifi : BaseObstacle {
        public Wifi(int _x, int _y, int _hp) : base(_x, _y, _hp) {
            name = "wifi";
            layer = "middle";
            moveable = true;
            id = 171;
        }

        public override void createPiece()
        {
            pieceColor = "wifi_" + hp;
            // The pooled prefab is spawned before base.createPiece runs, and refreshPiece then
            // sets the sprite for the starting hp.
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("wifi", PREFAB_TYPE.PIECE, 1);
            base.createPiece();
            refreshPiece();
        }

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            TSingleton<AudioMain>.Singleton.eventInit(44);
            if(!isCrushing) {
                if (hp == 0)
                {
                    isCrushing = true;
                    // Shrinks the piece almost at once so only the crush effect shows; onDisappear
                    // waits for that effect's callback.
                    LeanTween.scale(m_piece, new Vector3(0, 0, 1), 0.01f);
                    var effect = EffectManager.playWifiCrushEffect(Common.getPiecePosition(x, y), hp, () => {
                        isCrushing = false;
                        onDisappear();
                    });
                    Common.shakeGameObject(effect, effect.transform.position, 0.02f, 0.06f, 6);
                }
                else if (hp > 0)
                {                  
                    var effect = EffectManager.playWifiCrushEffect(Common.getPiecePosition(x, y), hp, () => {
                        moveable = true;
                    });
                    Common.shakeGameObject(effect, effect.transform.position, 0.02f, 0.06f, 6);
                    refreshPiece();
                }
            }
        }
        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }

        public override void playDisappearEffect() {}

        public override void refreshPiece()
        {
            if (hp > 0)
            {
                pieceColor = "wifi_" + hp;
                // The sprite index is hp minus one, so hp 3 uses sprites[2]; the hp > 0 check
                // keeps index -1 from being read.
                spriteRender.sprite = blh.sprites[hp - 1];
            }
        }
    }
}
