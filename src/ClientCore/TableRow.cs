/*
 * Exposes one shared static ClearSerializer, created during TableRow's type initialization.
 */
namespace ClientCore
{
	// All table code is automatically generated. Do not modify any part!
	public class TableRow
	{
		public static ClearSerializer g_ClearSerializer = new ClearSerializer();
	}
}
