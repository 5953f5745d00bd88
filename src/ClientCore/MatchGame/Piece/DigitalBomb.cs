/*
 * A digital bomb is a coloured normal piece carrying a counter shown in a TextMeshPro child. The
 * constructor spawns the colour's prefab and sets the counter from the level config. It then
 * places the piece, registers its particle systems and text in createManager's per-cell
 * dictionaries, and creates a hidden ring effect. ChangeText lowers the counter by one per call
 * while the level target is unfinished and opens the BuySteps window at zero; BuyHp adds five.
 * Both show the ring effect whenever the counter is below 6.
 */
using System;
using System.Collections.Generic;
using SharpCore.Common;
using TMPro;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// 数字炸弹类
    /// </summary>
    public class DigitalBomb : NormalPiece
    {
        /// <summary>
        /// 特效
        /// </summary>
        private GameObject effect;
        /// <summary>
        /// The text child that displays hp; creatHp assigns it, and BuyHp and ChangeText update it.
        /// </summary>
        private TextMeshPro textMesh;

        /// <summary>
        ///  构造 DigitalBomb
        /// </summary>
        public DigitalBomb(int _x, int _y, string color) : base(_x, _y, color)
        {
            name = "digitalBomb";
            m_piece= TSingleton<PrefabPoolManager>.Singleton.SpawnObject(color+"_digitalBomb", PREFAB_TYPE.PIECE, 1);
            id = 70 + Type();
            pieceColor = color;
            // creatHp runs before createPiece, so the counter text is set before the piece is
            // positioned.
            creatHp();

            createPiece();
            // AddDic keys its entries by the current x and y.
            AddDic();
            createEffect();
        }

        /// <summary>
        /// 创建数字炸弹特效
        /// </summary>
        private void createEffect()
        {
            // The ring effect is offset by 0.1 on z and parented to the piece so it follows it. It
            // starts hidden until the counter drops below 6.
            effect=EffectManager.initEffectByName("E_DigitalBomb_quan");
            effect.transform.position=getGameObject().transform.position+new Vector3(0,0,0.1f);
            effect.transform.SetParent(getGameObject().transform);
            effect.SetActive(false);
        }

        private void AddDic()
        {
            // When the cell has no entry, psList becomes the stored list for it; every later
            // particle system, from this piece or another on the same cell, is appended to the
            // list already stored.
            List<ParticleSystem> psList = new List<ParticleSystem>();
            ParticleSystem[] components = this.m_piece.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particleSystem in components)
            {
                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    GridManager.Instance().createManager._dicParticle[new Vector2(x, y)].Add(particleSystem);
                    continue;
                }

                if (!GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    psList.Add(particleSystem);
                    GridManager.Instance().createManager._dicParticle.Add(new Vector2(x, y), psList);
                }
            }
            // Only the first TextMeshPro registered for a cell is kept.
            TextMeshPro[] componentsText = this.m_piece.GetComponentsInChildren<TextMeshPro>();
            foreach (TextMeshPro t in componentsText)
            {
                if (!GridManager.Instance().createManager._dicTextMesh.ContainsKey(new Vector2(x,y)))
                {
                    GridManager.Instance().createManager._dicTextMesh.Add(new Vector2(x,y),t);
                }
            }
        }

        /// <summary>
        /// 创建棋子
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public override void createPiece()
        {
            if (m_piece != null)
            {
                _transform =m_piece.transform;
                _animator=m_piece.GetComponentInChildren<Animator>(true);
                _spriteRender=m_piece.GetComponent<SpriteRenderer>();
                if (_spriteRender == null)
                {
                    _spriteRender=m_piece.GetComponentInChildren<SpriteRenderer>();
                }
                setPosition(x, y);
                refreshComponent();
            }
            
        }

        /// <summary>
        /// 产生消除步数
        /// </summary>
        private void creatHp()
        {
            // First source: a digital_piece entry flagged isCreateDigital whose postion matches
            // this cell sets hp to its count and ends the method.
            for (int i = 0; i < GridManager.Instance().level.config.digital_piece.Length; i++)
            {
                if (GridManager.Instance().level.config.digital_piece[i].isCreateDigital)
                {
                    if (GridManager.Instance().level.config.digital_piece[i].postion[0]==x&&
                        GridManager.Instance().level.config.digital_piece[i].postion[1]==y)
                    {
                        hp=GridManager.Instance().level.config.digital_piece[i].count;
                        textMesh = getGameObject().transform.GetComponentInChildren<TextMeshPro>();
                        textMesh.text = hp.ToString();
                        return;
                    }
                }
            }
            // Second source: piece_setting entries with piece ids 71 to 76 whose PieceTable prefab
            // is this colour's digital bomb. If several match, the last one wins; if none match,
            // hp keeps its earlier value.
            for (int i = 0; i < GridManager.Instance().level.config.piece_setting.Length; i++)
            {
                if (GridManager.Instance().level.config.piece_setting[i].piece>=71&&
                    GridManager.Instance().level.config.piece_setting[i].piece<=76)
                {
                    if (TSingleton<TableDB>.Singleton.PieceTable[GridManager.Instance().level.config.piece_setting[i].piece].m_PiecePrefab==pieceColor+"_digitalBomb")
                    {
                        // bombCount is a comma-separated list, and only its first and last numbers
                        // are used as the range.
                        string[] strings=GridManager.Instance().level.config.piece_setting[i].bombCount.Split(",".ToCharArray());
                        int[] ints=new int[strings.Length];
                        for (int j = 0; j < strings.Length; j++)
                        {
                            if (string.IsNullOrEmpty(strings[j]))
                            {
                                Debug.Log("bombCount Null");
                            }

                            ints[j] = StringUtils.StringToInt(strings[j]);
                        }
                        // UnityEngine.Random.Range with ints excludes its maximum, so the +1 makes
                        // the last value reachable: "3,8" gives 3 to 8.
                        int a = UnityEngine.Random.Range(ints[0], ints[ints.Length - 1] + 1);
                        hp = a;
                    }
                }
            }
            // Reached when no digital_piece entry matched; the text shows whatever hp the scan
            // left.
            textMesh = getGameObject().transform.GetComponentInChildren<TextMeshPro>();
            textMesh.text = hp.ToString();
        }

        /// <summary>
        /// 买一次加5减一
        /// </summary>
        public void BuyHp()
        {
            // Example: at hp 0 a purchase gives 5, still below 6, so the ring stays on; at hp 2 it
            // gives 7 and the ring turns off.
            hp += 5;
            textMesh.text = hp.ToString();
            if (hp < 6)
            {
                effect.SetActive(true);
            }
            else
            {
                effect.SetActive(false);
            }
        }

        public void ChangeText()
        {
            // Once the level target is finished the counter no longer changes.
            if (!GridManager.Instance().targetManager.isFinishTarget)
            {
                // The counter never goes below 0.
                if (hp > 0)
                {
                    hp--;
                    textMesh.text = hp.ToString();
                }

                // At 0 the BuySteps popup opens with true as its argument on every call while hp
                // stays 0, including the call that brought it there.
                if (hp == 0)
                {
                    TSingleton<UIManager>.Singleton.ShowWindow("BuySteps", new object[] { true }, UILayer.Popup, null, false);
                }

                // Example: going from 6 to 5 turns the ring on.
                if (hp < 6)
                {
                    effect.SetActive(true);
                }
                else
                {
                    effect.SetActive(false);
                }
            }

            
        }
    }
}
