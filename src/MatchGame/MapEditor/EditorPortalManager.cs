/*
 * Places paired portal cells, one in cell and one out cell, and keeps the pairs for the level
 * data. setPortal takes two clicks: the first stores first and marks an in cell with a fresh
 * colour, and the second marks the out cell in the same colour while addPortal records the pair.
 * refreshFromJson replays saved pairs through setPortal, so first must be null when loading
 * starts.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

namespace MatchGame.MapEditor
{
	public class EditorPortalManager : EditorModuleBase
	{
		private Color color;

		/// <summary>
		/// Pending in cell; null means the next setPortal call starts a new pair.
		/// </summary>
		private Point first;

		private List<EditorModelPortal> portals;

		private Point second;

		public EditorPortalManager(EditorMain main)
			: base(main)
		{
			portals = new List<EditorModelPortal>();
			registerPieces();
		}

		/// <summary>
		/// isHidden comes from the second click, so a pair whose two clicks differ is stored with
		/// the out cell's choice.
		/// </summary>
		private void addPortal(bool isHidden)
		{
			EditorModelPortal item = new EditorModelPortal
			{
				in_x = first.x,
				in_y = first.y,
				out_x = second.x,
				out_y = second.y,
				isHidden = isHidden
			};
			portals.Add(item);
			first = null;
			second = null;
		}

		/// <summary>
		/// True when the cell is either end of the portal.
		/// </summary>
		private bool isGridAPortal(EditorGrid grid, EditorModelPortal portal)
		{
			return (portal.in_x == grid.x && portal.in_y == grid.y) || (portal.out_x == grid.x && portal.out_y == grid.y);
		}

		/// <summary>
		/// Calls setPortal for the in cell and then the out cell of each saved pair, rebuilding
		/// both the cell marks and portals; colours are drawn anew.
		/// </summary>
		public override void refreshFromJson()
		{
			EditorGridManager module = main.moduleManager.GetModule<EditorGridManager>();
			for (int i = 0; i < main.level.portal.Length; i++)
			{
				EditorModelPortal editorModelPortal = main.level.portal[i];
				setPortal(module.m_grids[editorModelPortal.in_x, editorModelPortal.in_y], editorModelPortal.isHidden);
				setPortal(module.m_grids[editorModelPortal.out_x, editorModelPortal.out_y], editorModelPortal.isHidden);
			}
		}

		private void registerPieces()
		{
			EditorPieceManager module = main.moduleManager.GetModule<EditorPieceManager>();
			EditorGridManager module2 = main.moduleManager.GetModule<EditorGridManager>();
			string[] subNames = new string[3]
			{
				"_normal",
				"_hidden",
				"_remove"
			};
			module.registerPiece("portal", 4, subNames);
			module.registerPieceNames("portal_normal", "普通虫洞");
			module.registerPieceNames("portal_hidden", "隐藏虫洞");
			module.registerPieceNames("portal_remove", "移除虫洞");
			module2.registerBlockFunction("portal_normal", delegate(EditorGrid grid)
			{
				setPortal(grid, false);
			});
			module2.registerBlockFunction("portal_hidden", delegate(EditorGrid grid)
			{
				setPortal(grid, true);
			});
			module2.registerBlockFunction("portal_remove", delegate(EditorGrid grid)
			{
				removePortal(grid);
			});
		}

		/// <summary>
		/// Clears both cells of every recorded pair, then empties the list; a pending first click
		/// is kept.
		/// </summary>
		public void removeAllPortal()
		{
			EditorGridManager module = main.moduleManager.GetModule<EditorGridManager>();
			for (int i = 0; i < portals.Count; i++)
			{
				EditorModelPortal editorModelPortal = portals[i];
				module.m_grids[editorModelPortal.in_x, editorModelPortal.in_y].removePortal();
				module.m_grids[editorModelPortal.out_x, editorModelPortal.out_y].removePortal();
			}
			portals.Clear();
		}

		/// <summary>
		/// Clears both cells of the first pair that uses the clicked cell and removes that pair.
		/// </summary>
		public void removePortal(EditorGrid grid)
		{
			EditorGridManager module = main.moduleManager.GetModule<EditorGridManager>();
			for (int i = 0; i < portals.Count; i++)
			{
				EditorModelPortal editorModelPortal = portals[i];
				if (isGridAPortal(grid, editorModelPortal))
				{
					module.m_grids[editorModelPortal.in_x, editorModelPortal.in_y].removePortal();
					module.m_grids[editorModelPortal.out_x, editorModelPortal.out_y].removePortal();
					portals.RemoveAt(i);
					break;
				}
			}
		}

		public void setPortal(EditorGrid grid, bool isHidden)
		{
			// Cells that already show a portal are ignored, so both ends of a pair are distinct
			// cells.
			if (grid.getPortal() == string.Empty)
			{
				if (first == null)
				{
					first = new Point(grid.x, grid.y);
					// Green stays at or below 128/255, while red and blue can reach 1.
					color = new Color((float)ToolsFunctions.GetRandom(1, 255) / 255f, (float)ToolsFunctions.GetRandom(1, 128) / 255f, (float)ToolsFunctions.GetRandom(1, 255) / 255f);
					grid.setPortal((!isHidden) ? "portal_in" : "portal_in_hide", color);
				}
				else
				{
					second = new Point(grid.x, grid.y);
					grid.setPortal((!isHidden) ? "portal_out" : "portal_out_hide", color);
					addPortal(isHidden);
				}
			}
		}

		public override void updateToJson()
		{
			main.level.portal = new EditorModelPortal[portals.Count];
			for (int i = 0; i < portals.Count; i++)
			{
				main.level.portal[i] = portals[i];
			}
		}
	}
}
