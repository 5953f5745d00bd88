/*
 * Wrapped special piece that explodes twice. Its sprite is hidden and its look comes from an
 * effect object parented to the piece's GameObject. The first onCrush locks the piece, swaps to
 * the second-stage effect, explodes, and registers a delayed callback with SpecialPiece that later
 * makes it disappear and explode again. Each explosion crushes its own cell and, unless noEffect
 * is set, sends a "Wrapped" round event from that cell 3 frames later and plays the wrapped
 * effect.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// 炸弹
    /// </summary>
    public class Wrapped : NormalPiece
    {
        /// <summary>
        /// Set on the first accepted crush and never cleared here, so onCrush's body runs at most
        /// once per piece; Bonus.crushPieceInList also checks it.
        /// </summary>
        public bool anti_crush_lock;
        public GameObject effect;
        public int fixed_type;

        public Wrapped(int _x, int _y, string color)
            : base(_x, _y, color)
        {

            name = "wrapped";

            needSecondEffect = true;

            anti_crush_lock = false;

            specialScore = Constants.score_special_wrapped;

            // Adds 30 to the color type, e.g. Type() 2 gives 32; the result becomes id and keys
            // both PieceTable and the effect lookup.
            fixed_type = 30 + Type();

            getGameObject().GetComponent<SpriteRenderer>().enabled = false;
            createEffect();
            id = fixed_type;
        }

        void boom()
        {
            GridManager.Instance().m_grids[x, y].onPieceCrush("middle");

            if (!noEffect)
            {
                // Stream presence is captured now and passed to the deferred event.
                haveStream = GridManager.Instance().m_grids[x, y].haveStream();

                FrameScheduler.Instance().add(3, () =>
                {
                    SendEvent.sendEventToRound(x, y, 1, "Wrapped", pieceColor, haveStream);
                });

                EffectManager.playWrappedEffect(Common.getPiecePosition(x, y));
            }
        }

        private void createEffect()
        {
            effect = EffectManager.initEffectByName(PieceCreater.checkPieceEffectNeedChange(fixed_type, 0));
            effect.transform.position = getGameObject().transform.position;
            effect.transform.SetParent(getGameObject().transform);
        }

        public override void createPiece()
        {
            m_piece = InstantiatePiece(pieceColor);

            setPosition(x, y);
        }

        public override void onCrush(string origin)
        {
            if (!isCrushing && !anti_crush_lock)
            {
                isCrushing = true;
                anti_crush_lock = true;

                if (needSecondEffect)
                {
                    needSecondEffect = false;
                    // isCrushing is cleared so the piece still reads as not crushing while it
                    // waits for the delayed second explosion, and its type is set to -1.
                    isCrushing = false;

                    setType(-1);

                    SpecialPiece.addDelayedSpecialPiece(this, () =>
                    {
                        onDisappear();

                        boom();
                    });

                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);

                    effect = EffectManager.initEffectByName(
                                EffectManager.getFileNameFromPieceEffctTable(
                                                (PIECE_EFFCT_TYPE)TSingleton<TableDB>.Singleton.PieceTable[fixed_type].m_PieceEffect[1]));
                    effect.transform.position = getGameObject().transform.position;
                    effect.transform.SetParent(getGameObject().transform);

                }
                else
                {
                    onDisappear();
                }
                // Runs in both branches: the first crush explodes at once and the delayed callback
                // explodes again.
                boom();
            }
        }

        public override void setEffectActive(bool active)
        {
            this.effect.SetActive(active);
        }
    }
}
