/*
 * Defines three table rows (item, tutorial step and goods) and three board items (Eraser, Switch
 * and BigHammer). Each row's MapData takes the row index as m_ID and then parses the remaining
 * columns in a fixed order, which must match the column order of the source data. The item classes
 * react to board clicks. An item first applies any tutorial restriction, then lowers the player's
 * stored count and saves it. It then plays an effect and, after a delay, crushes or moves the
 * piece. Finally it restores the item bar UI and hands control to the main state machine. Each
 * item clears GridManager.gameItem before its delayed work runs.
 */
using ClientCore;
using ClientCore.MatchGame;
using ClientCore.MatchGame.Piece;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ClientCore
{
    /// <summary>
    /// ItemSetting reads m_ItemTimeLimit and m_ItemTimeLimitID from these rows: a limit above -1
    /// marks a timed item, and the limit ID names the bucket its timed stacks are grouped under.
    /// </summary>
    public class TableItem : TableInterface
    {
        public string m_AttachmentName;

        public string m_DressObtainDesc;
        public int m_DressType;

        public string m_HomelandImage;
        public int m_ID;
        public string m_ItemExplain;
        public string m_ItemImage;
        public int m_ItemLockedLevel;
        public int m_ItemMaxQuantity;
        public string m_ItemName;
        public int m_ItemParameter;
        public int m_ItemTimeLimit;
        public int m_ItemTimeLimitID;

        public int m_ItemType;

        public string m_SkinName;

        public string m_SlotName;

        /// <summary>
        /// The Parse calls follow the column order, so swapping two calls would shift every later
        /// column into the wrong field. MapIndex supplies m_ID before any column is parsed.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_ItemName);
            s.Parse(ref m_ItemExplain);
            s.Parse(ref m_ItemType);
            s.Parse(ref m_ItemParameter);
            s.Parse(ref m_ItemTimeLimit);
            s.Parse(ref m_ItemTimeLimitID);
            s.Parse(ref m_ItemMaxQuantity);
            s.Parse(ref m_ItemLockedLevel);



            s.Parse(ref m_ItemImage);
            s.Parse(ref m_HomelandImage);
            s.Parse(ref m_DressObtainDesc);
            s.Parse(ref m_DressType);
            s.Parse(ref m_SkinName);
            s.Parse(ref m_SlotName);
            s.Parse(ref m_AttachmentName);
        }
    }

    /// <summary>
    /// Eraser, BigHammer and GameItemManager read m_ID from GuideManager.curGuideCfg and compare it
    /// against fixed step IDs (19, 39, 18) to restrict or alter what a click does.
    /// </summary>
    public class TableNewbieGuide : TableInterface
    {
        public int m_ID;
        public int m_NextId;
        public string m_GuideContent;
        public int m_HeadSide; //UI
        public string[] m_HeadImgContentPos; //UI
        public string[] m_GuideContentPos; //UI
        public string[] m_OperationContentPos; //UI
        public int m_ShowArrowImg; //UI
        public int m_fingerAnimation;
        public int m_GuideType;
        public string m_transformPath; //UI
        public string m_TutorialName;
        public int m_NextRound;
        public int m_UnlockLevel;
        public int m_Scene;
        public string[] m_PiecePos;
        /// <summary>
        /// Built from m_PiecePos in MapData; stays null when that column is empty or absent.
        /// </summary>
        public List<Point> pieces;
        public string[] m_PiecePos2;
        /// <summary>
        /// Built from m_PiecePos2 the same way; also stays null when that column is empty.
        /// </summary>
        public List<Point> pieces2;
        public int m_Rotation; //UI
        public string m_WindowName; //UI
        public int m_needTap2 = 0; //UI

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_NextId);
            s.Parse(ref m_GuideContent);
            s.Parse(ref m_HeadSide);
            s.Parse(ref m_HeadImgContentPos);
            s.Parse(ref m_GuideContentPos);
            s.Parse(ref m_OperationContentPos);

            s.Parse(ref m_ShowArrowImg);
            s.Parse(ref m_fingerAnimation);
            s.Parse(ref m_GuideType);
            s.Parse(ref m_transformPath);
            s.Parse(ref m_TutorialName);
            s.Parse(ref m_NextRound);
            s.Parse(ref m_UnlockLevel);                                       
            s.Parse(ref m_Scene);            

            // Each entry has the form "x#y". For example, "3#5" becomes Point(3, 5). int.Parse
            // throws on a non-numeric part, and str[1] throws when an entry has no '#'.
            s.Parse(ref m_PiecePos);
            if (m_PiecePos != null && m_PiecePos.Length > 0)
            {
                pieces = new List<Point>();
                for (int index = 0; index < m_PiecePos.Length; index++)
                {                    
                    string[] str = m_PiecePos[index].Split('#');
                    int x = int.Parse(str[0]);
                    int y = int.Parse(str[1]);
                    Point p = new Point(x, y);
                    pieces.Add(p); 
                }
            }
            // Uses the same "x#y" format as m_PiecePos.
            s.Parse(ref m_PiecePos2);
            if (m_PiecePos2 != null && m_PiecePos2.Length > 0)
            {
                pieces2 = new List<Point>();
                for (int index = 0; index < m_PiecePos2.Length; index++)
                {
                    string[] str = m_PiecePos2[index].Split('#');
                    int x = int.Parse(str[0]);
                    int y = int.Parse(str[1]);
                    Point p = new Point(x, y);
                    pieces2.Add(p);
                }
            }
            // The three UI columns after the piece lists are parsed last, matching their place in
            // the column order.
            s.Parse(ref m_Rotation);
            s.Parse(ref m_WindowName);
            s.Parse(ref m_needTap2);
        }
    }

    /// <summary>
    /// GameItemManager maps fixed goods IDs to the item IDs of its bar slots through m_ItemID.
    /// </summary>
    public class TableGoods : TableInterface
    {
        public int m_ID;
        public string m_Desc;
        public int m_Type;
        public int m_ItemID;
        public int m_Count;
        public int m_Send;
        public int m_StatisticsId;
        public float m_Price;
        public float m_Sale;
        public float m_OriginalPrice;
        public string m_SpecialImage;
        public int m_ZhadanItem;
        public int m_CaihongItem;
        public int m_ZhayaoItem;
        public int m_ChuiziItem;
        public int m_BigHammerItem;
        public int m_WuXianItem;
        public int m_ShowType;
        public int m_IAPId;
        /// <summary>
        /// m_Price, m_Sale and m_OriginalPrice parse as floats. All other columns follow the same
        /// index-first, fixed-order rule as the item row.
        /// </summary>
        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_Desc);
            s.Parse(ref m_Type);
            s.Parse(ref m_ItemID);
            s.Parse(ref m_Count);
            s.Parse(ref m_Send);
            s.Parse(ref m_StatisticsId);
            s.Parse(ref m_Price);
            s.Parse(ref m_Sale);
            s.Parse(ref m_OriginalPrice);
            s.Parse(ref m_SpecialImage);
            s.Parse(ref m_ZhadanItem);
            s.Parse(ref m_CaihongItem);
            s.Parse(ref m_ZhayaoItem);
            s.Parse(ref m_ChuiziItem);
            s.Parse(ref m_BigHammerItem);
            s.Parse(ref m_WuXianItem);
            s.Parse(ref m_ShowType);
            s.Parse(ref m_IAPId);
        }
    }
}

namespace ClientCore.MatchGame.Item
{
    /// <summary>
    /// Single-target item with item ID 6. It crushes the topmost piece in the clicked cell.
    /// </summary>
    public class Eraser : BaseItem
    {
        public Eraser(Action action) : base(action)
        {
            itemID = 6;
        }

        /// <summary>
        /// During tutorial step 19, only cells accepted by GuideSelected proceed. Any other click
        /// is ignored and gameItem is left set.
        /// </summary>
        public override void onClickPiece(int x, int y)
        {
            var isValidPiece = true;
            var guideCfg = GuideManager.instance.curGuideCfg;
            if (guideCfg != null && guideCfg.m_ID == 19)
            {
                isValidPiece = GridManager.instance.GuideSelected(x, y);
            }

            if (isValidPiece)
            {
                GridManager.Instance().MouseClear();
                base.onClickPiece(x, y);
                BasePiece piece = null;
                piece = GridManager.Instance().m_grids[x, y].getHighestPiece();
                // Collect and bomb pieces are refused. The click then does nothing further, and no
                // count is spent.
                if (piece != null &&
                    piece.pieceColor != "collect" &&
                    piece.pieceColor != "bomb")
                {               
                    // The count is lowered and saved right away, before the 0.6 s delay in which
                    // the crush actually happens.
                    var users = GameRecord.User;
                    users.itemChuiziCount -= 1;
                    TSingleton<GameRecord>.Singleton.SaveUser(true);

                    EffectManager.playItemHammerEffect(Common.getPiecePosition(x, y), () => { });   //6 小锤子使用
                    GridManager.Instance().gameItem = null;
                    // The crush runs 0.6 s after the hammer effect starts. The piece variable is
                    // captured, so the same piece is used even if the board changed meanwhile.
                    LeanTween.delayedCall(0.6f, () =>
                    {
                        // DaGongJi pieces get their own little-hammer reaction instead of onCrush.
                        var DaGong = piece as DaGongJi;
                        if (DaGong != null)
                        {
                            DaGong.OnLittleHammer(new Point(x,y));
                        }
                        else
                        {
                            piece.onCrush("Special");
                        }
                        onItemUsed();

                        GameItemManager.instance.initItem();
                        GSoundManager.instance.PlayAudio(GameConst.AudioId.AudioItem, 0, false);

                        // Undoes what GameItemManager.onItemClick did on selection. It puts
                        // hammerFree back to sorting order 2, hides the mask, and moves slot 0
                        // back under propsItems.
                        GamePanelControl.instance.hammerFree.sortingOrder = 2;
                        GamePanelControl.instance.itemsMask.gameObject.SetActive(false);
                        GameItemManager.instance.items[0].transform.SetParent(GamePanelControl.instance.propsItems.transform);
                        // The bee and honey-pot flags are reset only when the crushed piece was
                        // one of those. The piece's color and name are still readable after
                        // onCrush.
                        if (piece.pieceColor == "bees")
                        {
                            MainState_CheckBees.Instance().haveSplit = false;
                        }
                        if (piece.name == "honeyPot")
                        {
                            MainState_CheckHoneyPot.Instance().haveCheck = false;
                        }
                        // Control passes to the check-and-crush state once the hit piece has been
                        // handled.
                        GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                    });
                }
            }
        }
    }

    /// <summary>
    /// Two-click item with item ID 7. The first valid click picks a piece and enlarges it, and a
    /// later click on a different, adjacent valid piece swaps the two. firstPiece holds the pick
    /// between clicks.
    /// </summary>
    public class Switch : BaseItem
    {
        private GameObject effect;
        private BasePiece firstPiece;

        public Switch(Action action) : base(action)
        {
            itemID = 7;
        }

        /// <summary>
        /// The swap happens only when the Manhattan distance is at most 1. For example, (2,3) and
        /// (2,4) give 1 and swap, while (2,3) and (3,4) give 2 and nothing happens, leaving
        /// firstPiece picked.
        /// </summary>
        private void exchangePiece(BasePiece piece1, BasePiece piece2)
        {
            if (Mathf.Abs(piece1.x - piece2.x) + Mathf.Abs(piece1.y - piece2.y) <= 1)
            {
                // piece1's old position is saved because its coordinates are overwritten before
                // piece2 receives them.
                var piece1_pos = new Point(piece1.x, piece1.y);


                piece1.x = piece2.x;
                piece1.y = piece2.y;


                piece2.x = piece1_pos.x;
                piece2.y = piece1_pos.y;

                //交换GridInfo
                GridManager.Instance().gameItem = null;
                // The grid cells are updated only after both pieces carry their new coordinates,
                // so each piece is stored as middlePiece of the cell it now claims.
                GridManager.Instance().m_grids[piece1.x, piece1.y].middlePiece = piece1;
                GridManager.Instance().m_grids[piece2.x, piece2.y].middlePiece = piece2;
                LeanTween.move(piece1.getGameObject(), Common.getPiecePosition(piece1.x, piece1.y), 0.4f)
                    .setEase(LeanTweenType.easeOutQuad);
                // onItemUsed fires when the second 0.4 s move finishes, which is before the 0.6 s
                // delayed bookkeeping below.
                LeanTween.move(piece2.getGameObject(), Common.getPiecePosition(piece2.x, piece2.y), 0.4f)
                    .setEase(LeanTweenType.easeOutQuad)
                    .setOnComplete(() =>
                    {
                        onItemUsed();
                    });
                piece1.refreshComponent();
                piece2.refreshComponent();
                // Shrinks the picked piece back to normal size while the move tweens run.
                removeEffect();
                LeanTween.delayedCall(0.6f, () =>
                {
                    // Only piece1, the first pick, is checked for the collect type after the swap.
                    if (piece1.pieceColor == "collect")
                    {
                        ((Collect)piece1).dropOut();
                    }

                    // Unlike the hammers, Switch lowers its count only after the delay, once the
                    // swap has already started.
                    var users = GameRecord.User;
                    users.itemSwitchCount -= 1;
                    TSingleton<GameRecord>.Singleton.SaveUser(true);


                    GameItemManager.instance.initItem();

                    // Restores the item bar for slot 1, mirroring the Eraser restore for slot 0.
                    GamePanelControl.instance.hammerFree.sortingOrder = 2;
                    GamePanelControl.instance.itemsMask.gameObject.SetActive(false);
                    GameItemManager.instance.items[1].transform.SetParent(GamePanelControl.instance.propsItems.transform);
                   
                });
            }
        }

        /// <summary>
        /// Refuses pieces on the bottom layer and any name that Common flags as an obstacle Switch
        /// cannot hit.
        /// </summary>
        private bool isPieceCanSwitch(BasePiece piece)
        {
            return piece.layer != "bottom" && !Common.isStringAObstacleSwitchCannotHit(piece.name);
        }

        /// <summary>
        /// Both if blocks run on the same click. On the first click, the first block sets
        /// firstPiece; the second block then sees the clicked piece equal to firstPiece and skips
        /// it, so that click only selects. Later clicks skip the first block because firstPiece is
        /// already set.
        /// </summary>
        public override void onClickPiece(int x, int y)
        {
            if (firstPiece == null &&
                GridManager.Instance().m_grids[x, y].getHighestPiece() != null &&
                isPieceCanSwitch(GridManager.Instance().m_grids[x, y].getHighestPiece()))
            {
                firstPiece = GridManager.Instance().m_grids[x, y].getHighestPiece();
                playEffect();
            }

            if (firstPiece != null &&
                GridManager.Instance().m_grids[x, y].getHighestPiece() != null &&
                GridManager.Instance().m_grids[x, y].getHighestPiece() != firstPiece &&
                isPieceCanSwitch(GridManager.Instance().m_grids[x, y].getHighestPiece()))
            {
                exchangePiece(firstPiece, GridManager.Instance().m_grids[x, y].getHighestPiece());
            }
        }

        /// <summary>
        /// Cancelling also shrinks the picked piece back to scale 1.
        /// </summary>
        public override void onItemCanceled()
        {
            base.onItemCanceled();
            removeEffect();
        }

        /// <summary>
        /// Scales the pick to 1.2 on x and y over 0.4 s to mark it as selected.
        /// </summary>
        private void playEffect()
        {
            LeanTween.scale(firstPiece.getGameObject(), new Vector3(1.2f, 1.2f, 1f), 0.4f)
                .setEase(LeanTweenType.easeOutQuad);
        }

        private void removeEffect()
        {
            if (firstPiece != null)
            {
                LeanTween.scale(firstPiece.getGameObject(), new Vector3(1.0f, 1.0f, 1f), 0.4f)
                    .setEase(LeanTweenType.easeOutQuad);
            }
        }
    }

    /// <summary>
    /// Item with item ID 12. It hits the clicked cell by sending a round crush event instead of
    /// calling onCrush directly.
    /// </summary>
    public class BigHammer : BaseItem
    {
        public BigHammer(Action action) : base(action)
        {
            itemID = 12;
        }

        /// <summary>
        /// During tutorial step 39, only cells accepted by GuideSelected proceed.
        /// </summary>
        public override void onClickPiece(int x, int y)
        {
            var isValidPiece = true;
            var guideCfg = GuideManager.instance.curGuideCfg;
            if (guideCfg != null && guideCfg.m_ID == 39)
            {
                isValidPiece = GridManager.instance.GuideSelected(x, y);
            }

            if (isValidPiece)
            {
                GridManager.Instance().MouseClear();
                base.onClickPiece(x, y);
                BasePiece piece = null;
                piece = GridManager.Instance().m_grids[x, y].getHighestPiece();
                // Like the Eraser, it refuses collect and bomb pieces without spending a count.
                if (piece != null &&
                    piece.pieceColor != "collect" &&
                    piece.pieceColor != "bomb")
                {
                    // The count is spent and saved before the effect and the delayed hit.
                    GameRecord.User.itemBigHammerCount -= 1;
                    TSingleton<GameRecord>.Singleton.SaveUser(true);

                    EffectManager.playItemBigHammerEffect(Common.getPiecePosition(x, y), () => { });//8 大锤子使用
                    GridManager.Instance().gameItem = null;
                    LeanTween.delayedCall(0.6f, () =>
                    {
                        // A DaGongJi piece gets OnBigHammer, and the crush event below is still
                        // sent for its cell.
                        var DaGong = piece as DaGongJi;
                        if (DaGong != null)
                        {
                            DaGong.OnBigHammer(x, y);
                        }
                        // Sends a HammerOneTime crush for (x, y) with the "Striped" tag and the
                        // cell's haveStream result.
                        SendEvent.sendEventToRoundEx(x, y, CrushLevel.HammerOneTime, "Striped",
                            string.Empty,
                            GridManager.Instance().m_grids[x, y].haveStream());

                        GameItemManager.instance.initItem();
                        GSoundManager.instance.PlayAudio(GameConst.AudioId.AudioItem, 0, false);
                        GamePanelControl.instance.hammerFree.sortingOrder = 2;
                        GamePanelControl.instance.itemsMask.gameObject.SetActive(false);
                        GameItemManager.instance.items[2].transform.SetParent(GamePanelControl.instance.propsItems.transform);
                        // A second 0.6 s delay, so the state change comes about 1.2 s after the
                        // click.
                        LeanTween.delayedCall(0.6f, () =>
                        {
                            if (piece.pieceColor == "bees")
                            {
                                MainState_CheckBees.Instance().haveSplit = false;
                            }

                            if (piece.name == "honeyPot")
                            {
                                Debug.Log("set honey pot");
                                MainState_CheckHoneyPot.Instance().haveCheck = false;
                            }

                            // Unlike the Eraser, the BigHammer stores itself in MainState_UseItem
                            // and switches to that state rather than straight to check-and-crush.
                            MainState_UseItem.instance.item = this;
                            GridManager.Instance().main.GetFSM()
                                .ChangeState(MainState_UseItem.instance);
                        });
                    });
                }
            }
           
        }
    }
}
