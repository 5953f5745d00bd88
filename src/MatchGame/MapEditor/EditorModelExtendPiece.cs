/*
 * Serializable record holding a grid name, an index, piece layers and a position.
 */
namespace MatchGame.MapEditor
{
	[System.Serializable]
	public class EditorModelExtendPiece
	{
		public string grid;

		public int index;

		public EditorModelPieceLayer[] piece;

		public EditorModelPoint position;

		public EditorModelExtendPiece()
		{
		}
	}
}
