/*
 * Builds a fixed, unmovable conveyor cell at a grid position: it plays a conveyor effect, attaches
 * a straight or bent background sprite behind it, and records the effect's sprite renderer in a
 * shared dictionary keyed by cell.
 */
using UnityEngine;

namespace ClientCore
{
    public class Conveyor : BaseObstacle
    {
        GameObject bg;
        public Conveyor(int _x, int _y, bool isStraight)
            : base(_x, _y, 1)
        {
            name = "conveyor";
            layer = "conveyor";
            moveable = false;
            m_piece = EffectManager.playConveyorEffect(isStraight, Common.getPiecePosition(x, y));
            m_piece.transform.Rotate(0f, 0f, -90f);
            bg = isStraight ? InstantiatePiece("csd_02") : InstantiatePiece("csd_01");
            // The background sits one unit further back on z and is parented to the effect object,
            // so it moves with it.
            bg.transform.position = m_piece.transform.position + new Vector3(0f, 0f, 1f);
            bg.transform.SetParent(m_piece.transform);
            bg.transform.Rotate(0, 180f, -90f);
            bg.GetComponent<SpriteRenderer>().sortingOrder = 4;
            setPosition(x, y);
            AddDic();
        }

        /// <summary>
        /// The constructor builds all visuals, so this override does nothing.
        /// </summary>
        public override void createPiece()
        {

        }
        void AddDic()
        {
            Vector2 key = new Vector2(x, y);
            // Only the first conveyor at a cell is registered; a repeat key is skipped rather than
            // making Add throw.
            if (!gridManager.createManager._dicConveyor.ContainsKey(key))
            {
                GridManager.Instance().createManager._dicConveyor.Add(key, m_piece.GetComponentInChildren<SpriteRenderer>());
            }
        }

        public override void onCrush(string origin)
        {

        }
    }
}
