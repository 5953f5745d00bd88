/*
 * Defines three board obstacles built on BaseObstacle. ZsGrid is a fixed middle-layer tile whose
 * hp counts down on each hit; when it reaches zero it refills and spawns a batch of fish at its
 * own cell. ZsPocket is a movable middle-layer obstacle whose prefab depends on its id, and it
 * removes itself once the base crush logic brings its hp to zero. ZsRoad is a bottom-layer tile
 * that ignores crushes; its refresh returns the old pooled object before it spawns a new one.
 */
using ClientCore.MatchGame.Piece.State;
using DG.Tweening;
using ClientCore.MatchGame.Util;
using TagLog;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    public class ZsGrid : BaseObstacle
    {
        /// <summary>
        /// The base constructor receives 5, which becomes the starting hp that onCrush counts down
        /// and refills.
        /// </summary>
        public ZsGrid(int _x, int _y):base(_x, _y, 5)
        {
            name = "zs4grid";
            layer = "middle";

            moveable = false;
            isObstacle = false;
            disappearTime = 0;
            m_piece = BasePiece.InstantiatePiece("zs4grid");
            setPosition(x, y);
           
            Transform tran = getGameObject().transform;
            // Adds half a gap to both axes of the position that setPosition just set, so it must
            // run after setPosition. Otherwise the next setPosition would overwrite the offset.
            tran.position += new Vector3(Constants.gap / 2f, Constants.gap / 2f);
            
            refreshComponent();
            id = 271;

        }
        
        /// <summary>
        /// 生成鱼
        /// </summary>
        private void createFishes()
        {
            for (int i = 0; i < 5; i++)
            {
                // The piece name is a random type plus "_fish". The cast that follows requires the
                // configured piece to be a Fish.
                BasePiece fishPiece = PieceCreater.createPieceByConfigName(GridManager.Instance().pieceControl.getRandomType() + "_fish", x,y);
                ((Fish)fishPiece).hitEffect = PIECE_EFFCT_TYPE.FISH_HIT_COLOR;
                fishPiece.isHoldGrid = true;
                fishPiece.noEffect = true;
                // Each fish is crushed at once with origin "Special", and isHoldGrid and noEffect are set
                // before that crush (as the rocket and cloud fish): without noEffect it hits this grid again.
                fishPiece.onCrush("Special");
            }
        }

        public override void createPiece()
        {

        }

        public override void onCrush(string origin = "")
        {
            hp--;
            // Example: starting at 5, the fifth hit brings hp to 0. That hit spawns five fish and
            // resets hp to 5, so every fifth hit triggers a batch.
            if (hp == 0)
            {
                hp = 5;
                createFishes();
            }
        }

        public override void onNormalAffect()
        {
            // A normal effect counts the same as a direct hit and takes one point of hp.
            onCrush();
        }

        public override void refreshPiece()
        {
        }

    }



    /// <summary>
    /// 口袋首先是一个障碍物
    /// </summary>
    public class ZsPocket : BaseObstacle
    {
        private int credit_max;
        private int credit_min;



        public ZsPocket(int _x, int _y, int _hp,int _id):base(_x,_y,_hp)
        {
            credit_min = 5;
            credit_max = 20;

            name = "zspocket";
            layer = "middle";
            id = _id;
            moveable = true;
            disappearTime = 0;
            refreshPiece();

           
        }


        public override void createPiece()
        {
         
        }
        private string getPrefabName()
        {
            // Only ids 311 and 312 are mapped. Any other id falls back to the same prefab as 311.
            switch (id)
            {
                case 311:return "zs_yuansu_add5";
                case 312:return "zs_yuansu_jf";
            }
            return "zs_yuansu_add5";
        }
        public override void onCrush(string origin = "")
        {
            base.onCrush(origin);

            
            // The isCrushing flag makes the open-and-disappear step run once, even if onCrush is
            // called again while hp stays at 0.
            if (!isCrushing && hp == 0)
            {
                isCrushing = true;  // 口袋打开是碰撞了
                openPocket();
                onDisappear();
            }
        }
        

        public override void onNormalAffect()
        {

            this.onCrush();
        }

        private void openPocket()
        {
           
        }


       
        public override void refreshPiece()
        {
            // An object is spawned only while hp is above zero. At zero the pocket gets no new
            // object.
            if (hp > 0)
            {
                base.refreshPiece();
                // The pooled object is spawned after base.refreshPiece, then placed and its
                // components refreshed in that order.
                m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(getPrefabName(), PREFAB_TYPE.PIECE, 1);
                setPosition(x, y);
                refreshComponent();
            }
        }
    }

    public class ZsRoad : BaseObstacle
    {
        public string pic;

        public ZsRoad(int _x, int _y)
            : base(_x, _y, 1)
        {
            // pic names the pooled prefab, and refreshPiece spawns the same one again.
            pic = "ice_3";
            name = "zsroad";
            layer = "bottom";
            moveable = false;
            isObstacle = false;
            disappearTime = 0;
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(pic, PREFAB_TYPE.PIECE, 1);
            setPosition(x, y);
            refreshComponent();
            id = 291;
        }
        

       public override void createPiece()
        {
          
        }

        /// <summary>
        /// The body is empty and doesn't call the base, so hits never change the road's hp.
        /// </summary>
        public override void onCrush(string origin = "")
        {
           
        }

        /// <summary>
        /// 有的话，就删，然后在建立
        /// 没有的话，就直接建立
        /// </summary>
        public override void refreshPiece()
        {
            // Returns the current object to the pool before replacing it, so the old instance
            // isn't left in the scene.
            if (m_piece != null)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece, PREFAB_TYPE.PIECE);
            }
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(pic, PREFAB_TYPE.PIECE, 1);
            setPosition(x, y);
        }
    }
}
