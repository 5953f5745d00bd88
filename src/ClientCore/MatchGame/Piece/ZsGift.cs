/*
 * Places a boss-fight gift tile that spawns its own pooled prefab in the constructor, since
 * createPiece is empty, and does nothing when crushed. initGift records a boss id, and openGift
 * removes the tile through onDisappear.
 */
using ClientCore;
using UnityEngine;

namespace ClientCore.MatchGame.Piece {
    public class ZsGift : BaseObstacle {

        int boss_id;

        public ZsGift(int _x, int _y) : base(_x, _y, 1) {
            name = "zsgift";
            layer = "middle";
            moveable = false;
            // Flagged as not an obstacle even though it derives from BaseObstacle.
            isObstacle = false;
            disappearTime = 0;
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("zs_yuansu_gift", PREFAB_TYPE.PIECE, 1);
            setPosition(x, y);
            refreshComponent();
            id = 301;
        }

        public override void createPiece() {}

        public void initGift(int id) {
            boss_id = id;
        }

        public override void onCrush(string origin) {}

        public void openGift(int credit) {
            onDisappear();
        }

        public override void refreshPiece() {}
    }
}
