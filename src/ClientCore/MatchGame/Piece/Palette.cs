/*
 * Holds a colour on the bottom layer and passes it on: GoPalette recolours the grid's middle piece
 * when it is a normal piece. onCrush does nothing, so crush events leave the palette in place.
 */
namespace ClientCore.MatchGame.Piece {
	using UnityEngine;
	
	
	public class Palette : BaseObstacle {
		
		public Palette(string color, int _x, int _y) : 
				base(_x, _y, 1) {
			name = "palette";
			layer = "bottom";
			moveable = false;
			pieceColor = color;
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", string.Empty, (Transform)null);
			setPosition(x, y);
		}
		
		public override void createPiece() {
			
		}
		
		public void GoPalette() {
            if (getGrid().middlePiece != null && getGrid().middlePiece.name == "normal")
            {
				getGrid().middlePiece.onColoring(pieceColor);
			}
		}
		
		public override void onCrush(string origin) {
			
		}
	}
}
