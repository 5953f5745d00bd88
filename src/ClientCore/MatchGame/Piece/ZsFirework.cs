/*
 * Represents a boss-fight firework tile with one hit point that cannot move, vanishes with no
 * delay and carries a hidden prefire effect. Crushing, directly or through onNormalAffect, acts
 * only when isPrefired is true, and then calls reset and hitBoss.
 */
using ClientCore;
using UnityEngine;

namespace ClientCore.MatchGame.Piece {
    public class ZsFirework : BaseObstacle {

        private GameObject effect_prefire;
        public bool isPrefired = false;

        public ZsFirework(int _x, int _y) : base(_x, _y, 1) {
            name = "zsfirework";
            layer = "middle";
            id = 321;
            moveable = false;
            disappearTime = 0;
            refreshPiece();
            createEffect();
        }

        void createEffect() {
            // The prefire effect is built against m_piece at a zero position and switched off
            // right away.
            effect_prefire = EffectManager.playZsBaozhuPrefireEffect(Vector3.zero, m_piece);
            effect_prefire.SetActive(false);
        }

        public override void createPiece() {}

        void hitBoss() {
        }

        public override void onCrush(string origin) {
            if (isPrefired) {
                reset();
                hitBoss();
            }
        }

        public override void onNormalAffect() {
            onCrush(string.Empty);
        }

        public override void refreshPiece()
        {
            if (hp > 0)
            {
                m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("zs_yuansu_pz", PREFAB_TYPE.PIECE, 1);
                setPosition(x, y);
                refreshComponent();
            }
        }

        public void reset() {
        }

        public void setPrefire() {
        }
    }
}
