/*
 * File helpers: reads a local file whole into a memory stream (null when it cannot be read).
 */
using System.IO;

namespace ClientCore
{
	public static class FileUtils
	{
		public static MemoryStream ReadFileByBytesFromLocal(string path)
		{
			try
			{
				return new MemoryStream(File.ReadAllBytes(path));
			}
			catch (IOException)
			{
				return null;
			}
			catch (System.UnauthorizedAccessException)
			{
				return null;
			}
		}
	}
}
