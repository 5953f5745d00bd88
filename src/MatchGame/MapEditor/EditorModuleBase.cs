/*
 * Base for editor modules: holds the owning EditorMain and offers empty level load and save hooks.
 */
namespace MatchGame.MapEditor
{
	public class EditorModuleBase
	{
		public EditorMain main;
		public EditorModuleBase(EditorMain main)
		{
			this.main = main;
		}
        public virtual void refreshFromJson()
        {

        }
        public virtual void updateToJson()
        {

        }
	}
}
