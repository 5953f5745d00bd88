/*
 * Implements the white chocolate obstacle, whose look is a breathing effect parented to a pooled
 * sprite, rebuilt whenever its hp changes. Any crush, normal or special, goes through onCrush.
 * onCrush marks ChocManager's white-chocolate flag as crushed so no white chocolate spreads that
 * turn. It then either plays the disappear effect at hp 0 or redraws the piece. refreshPiece
 * compares hp with the last drawn value to pick the grow or shrink change effect.
 */
using UnityEngine;
namespace ClientCore.MatchGame.Piece
{
    public class Whitechoc : BaseObstacle
    {
        GameObject effect;
        /// <summary>
        /// Holds the hp at the last refresh, so playChangeEffect can tell whether hp rose or fell.
        /// </summary>
        int previous;
        public Whitechoc(int _x, int _y, int _hp)
            : base(_x, _y, _hp)
        {
            name = "whitechoc";
            layer = "middle";
            moveable = false;
            disappearTime = 0f;
            previous = _hp;
            refreshPiece();
            id = 281;
        }

        public override void createPiece()
        {
            
        }

        //for normal special
        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // The isCrushing guard makes the disappear sequence run once. A later crush at hp 0
            // falls to the else branch, where refreshPiece does nothing because hp is not above
            // zero.
            if (hp == 0 && !isCrushing)
            {
                isCrushing = true;
                LeanTween.scale(m_piece, new Vector3(0, 0, 1), 0.01f);
                EffectManager.playWhitechocDisappearEffect(Common.getPiecePosition(x, y), () => { onDisappear(); });
                GridManager.Instance().chocManager.haveWhiteChocCrushed = true;
            }
            else
            {
                // Damage without removal also counts as a crush for the turn's spread check.
                GridManager.Instance().chocManager.haveWhiteChocCrushed = true;
                refreshPiece();
            }
        }

        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }

        public override void onSpecialAffect()
        {
            onCrush(string.Empty);
        }

        void playChangeEffect()
        {
            // When hp is unchanged nothing is animated. When it changed, the piece is hidden at
            // scale 0 and shown again only in the change effect's callback.
            if (hp != previous)
            {
                m_piece.transform.localScale = new Vector3(0, 0, 1);
                // The second argument is true for growth; ChocManager raising hp from 1 to 2 gives
                // true.
                EffectManager.playWhitechocChangeEffect(Common.getPiecePosition(x, y) + new Vector3(0, 0, 0.1f), hp > previous, () =>
                    {
                        if (m_piece != null)
                        {
                            m_piece.transform.localScale = new Vector3(1, 1, 1);
                        }
                    });
                EffectManager.playWhitechocSmokeEffect(Common.getPiecePosition(x, y));
            }
            previous = hp;
        }

        public override void refreshPiece()
        {
            if (hp > 0)
            {
                base.refreshPiece();
                // The pooled piece's own sprite is hidden, so only the breath effect, chosen by
                // hp, shows the current state.
                m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("whitechoc_1", PREFAB_TYPE.PIECE);
                m_piece.GetComponent<SpriteRenderer>().enabled = false;
                effect = EffectManager.playWhitechocBreathEffect(Common.getPiecePosition(x, y), hp, null);
                effect.transform.parent = m_piece.transform;
                effect.transform.localPosition = new Vector3();
                setPosition(x, y);
                refreshComponent();
                playChangeEffect();
            }
        }
    } 
}
