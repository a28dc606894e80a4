using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace BASS_IO
{
	public class FileWriter
	{
		//-----------------ACCESSORS---------------//
		public FileWriter()
		{
		}
		//-----------------OPERATORS------------//
		public static void writeFile(XmlDocument fileDoc, string fullPath)
		{
			// A missing file is first created empty so a missing directory is reported as an
			// IOException before the transform runs.
			if(File.Exists(fullPath) == false)
			{
				//Determine if the file's directory exists
				if(Directory.Exists(Path.GetDirectoryName(fullPath)) == false)
					throw new IOException("Directory to save file not visible.");
				StreamWriter sw = File.CreateText(fullPath);
				if(sw != null) sw.Close();
				else throw new IOException("Attempt to create file failed.");
			}
			// The file is always opened with append false, so any earlier content is replaced by
			// the transform output.
			using(StreamWriter sw = new StreamWriter(fullPath, false))
			{
				outputTransformer.doTransform(fileDoc, sw);
			}
		}
		public static void delete(string fullPath)
		{
			// Files are checked before directories; a path that is neither throws rather than
			// being ignored.
			if(File.Exists(fullPath))
				deleteFile(fullPath);
			else if(Directory.Exists(fullPath))
				deleteDir(fullPath);
			else
				throw new IOException("File or Directory to delete not found.");
		}
		//-----------------OPERATIONS------------//
		protected internal static void deleteDir(string fullPath)
		{
			// Recursive, so a directory's whole contents are removed with it.
			Directory.Delete(fullPath, true);
		}
		protected internal static void deleteFile(string fullPath)
		{
			File.Delete(fullPath);
		}
		/// <summary>
		/// Argument, path-length and access errors are rethrown as IOException so callers handle
		/// one exception type.
		/// </summary>
		public static void CreateDir(string fullPath)
		{
			try 
			{
				Directory.CreateDirectory(fullPath);
			}
			catch(ArgumentException e)
			{
				throw new IOException("Bad path for directory creation.");
			}
			catch(PathTooLongException e)
			{
				throw new IOException("Path too long for directory creation.");
			}
			catch(UnauthorizedAccessException e)
			{
				throw new IOException("Unauthorized access.");
			}
		}
		/// <summary>
		/// newName is a bare name, not a path; the item stays in the same parent folder.
		/// </summary>
		public static void Rename(string oldPath, string newName)
		{
			try
			{
				if(File.Exists(oldPath))
				{
					//getting the file object by bass object's xmlFile path
					FileInfo fi = new FileInfo(oldPath);
					//using current file's directory as path to new name
					string newPath = fi.DirectoryName + "\\" + newName;

					// MoveTo throws if newPath already exists, so a rename never overwrites.
					fi.MoveTo(newPath);
				}
				else if(Directory.Exists(oldPath))
				{
					//getting the folder contained by this folder's path
					DirectoryInfo di = new DirectoryInfo(oldPath);
					//using folder's parent directory as path to new name
					string newPath = di.Parent.FullName + "\\" + newName;
					di.MoveTo(newPath);
				}
				else
					throw new IOException(oldPath + " not found.");
			}
			catch (ArgumentNullException e)
			{
				throw new IOException("Path is a null reference.");
			}
			catch(System.Security.SecurityException e)
			{
				throw new IOException("Unauthorized access");
			}
			catch(ArgumentException e)
			{
				throw new IOException("Path is not valid. Source: " + oldPath + 
					" Destination: " + newName);
			}
		}
		/// <summary>
		/// Only folders whose parent is named "projects" can be cloned; newPath is a folder name
		/// created beside the original.
		/// </summary>
		public static void CloneProj(string oldPath, string newPath)
		{
			try
			{
				if(Directory.Exists(oldPath))
				{
					//getting the folder of the file to copy
					DirectoryInfo origFolder = new DirectoryInfo(oldPath);
					//using original folder's parent directory as new dir's path
					DirectoryInfo parent = origFolder.Parent;
					if(parent.Name.Equals("projects") == false)
						throw new IOException("Attempt to copy a non-project directory");
					//Creating the new project folder itself.
					DirectoryInfo newFolder = parent.CreateSubdirectory(newPath);

					//copying each file in the original projects folder into the clone folder
					FileInfo[] origFiles = origFolder.GetFiles();
					// Only top-level files are copied; subfolders of the project are not cloned.
					for(int i=0; i<origFiles.Length; ++i)
					{
						// CopyTo without overwrite throws if the clone folder already holds a file
						// of that name.
						origFiles[i].CopyTo(newFolder.FullName + "\\" + origFiles[i].Name);
					}
				}
				else
					throw new IOException(oldPath + " not found.");
			}
			catch (ArgumentNullException e)
			{
				throw new IOException("Path is a null reference.");
			}
			catch(System.Security.SecurityException e)
			{
				throw new IOException("Unauthorized access");
			}
			catch(ArgumentException e)
			{
				throw new IOException("Path is not valid. Source: " + oldPath);
			}
				
		}
	}
}
