/*
 * Finds the first numbered name not yet taken in a folder, probing suffixes upward from 1.
 */
using System.IO;
using UnityEngine;

namespace CinemaSuite.Utility
{
	public class Files
	{
		public const string ERROR_FORMAT_DUPLICATE_FILE_NAME = "The file {0}.{2} already exists in target folder. Saved as {1}.{2}.";

		/// <summary>
		/// If shot1.png exists and shot2.png does not, this returns "shot2", without the folder or
		/// extension.
		/// </summary>
		public static string GetUniqueFilename(string folder, string filename, string extension) 
		{
			int duplikatIndex = 1;

			while (File.Exists (string.Format("{0}/{1}{2}.{3}",folder, filename, duplikatIndex, extension)))
			{
				duplikatIndex++;
			}

			return string.Format ("{0}{1}", filename, duplikatIndex);

		}
	}
}
