/*
 * Static file helpers for creating a folder that does not exist, deleting, reading and writing
 * text, splitting on a literal separator, and listing files. getDirecotryInfo creates the folder
 * first, so a missing directory gives an empty list. It returns the matching names without
 * extension, sorted by MyDateSorter.
 */
using System.IO;
using System.Collections;
using System.Text;

namespace MatchGame.MapEditor
{
	public class EditorFileUtils
	{
		
		public static void checkFolderExist(string path)
		{
			if(!Directory.Exists(path)){
				Directory.CreateDirectory(path);
			}
			
		}

		public static void DeleteFile(string filename)
		{
			File.Delete(filename);
		}
		
		public static ArrayList getDirecotryInfo(string path, string patten, string keywords)
		{
			checkFolderExist(path);
			
			ArrayList fileList = new ArrayList();
			
			DirectoryInfo dir = new DirectoryInfo(path);
			
			FileInfo[] fileArray =  dir.GetFiles();
			
			
			
			foreach (FileInfo fi in fileArray)
			{
				 // Matching is case-sensitive: with patten ".txt", a file named "3.TXT" is
				 // skipped.
				 if(fi.Name.EndsWith(patten) && fi.Name.Contains(keywords)){
					 fileList.Add(Path.GetFileNameWithoutExtension(fi.FullName));
				 }
			}
			
			
			fileList.Sort(new MyDateSorter());
			return fileList;
		}
		
		public static string OpenFileDialog()
		{
			return string.Empty;
		}
		
		public static string ReadFile(string filename)
		{
			try
			{
				// Any read failure, including a missing file, returns an empty string instead of
				// throwing.
				return File.ReadAllText(filename);
			}
			catch
			{
				return string.Empty;
			}
		}
		
		public static string[] StringSplit(string str, string pattern)
		{
			return str.Split(new string[] { pattern }, System.StringSplitOptions.None);
		}
		
		public static void WriteFile(string filename, string str)
		{
			//不带BOM的UTF8
			UTF8Encoding utf8WithoutBom = new UTF8Encoding(false);
			File.WriteAllText(filename, str, utf8WithoutBom);
		}
	}
}
