using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace ZipEncrypt
{
	/// <summary>
	/// Adds the archive's file name and password to SharpZipLib's ZipFile so that listing can
	/// reread the same file through a ZipInputStream.
	/// </summary>
	public class ZipFileEnhanced : ZipFile
	{
		private string _fileName;
		private string _password;
		
		public ZipFileEnhanced(string filename, string password)
			: base(filename)
		{
			_fileName = filename;
			_password = password;
			
			// Setting the password on the base lets FindEntry, GetEntry and updates through this
			// object read encrypted entries.
			base.Password = _password;
		}

		//**************************************************************************
		// Method       :   GetFiles
		// Description  :   Gets all the files in given directory. Can specify to 
		//                  search recursively or not.
		//			
		//
		// Exceptions   :   None
		//**************************************************************************
		internal List<string> GetFiles(string directory, System.IO.SearchOption option)
		{
			List<string> results = new List<string>();

			// This is a second stream over the archive, separate from the base ZipFile, so it
			// needs its own password.
			using(var s = new ZipInputStream(File.OpenRead(_fileName)))
			{
				if (_password != null && _password.Length > 0)
				{
					s.Password = _password;
				}

				ZipEntry theEntry;

				while ((theEntry = s.GetNextEntry()) != null)
				{
					// Directory entries are skipped, so only files are listed.
					if (theEntry.IsFile)
					{
						//if it contains the directory then return true. 
						if (theEntry.Name.StartsWith(directory))
						{
							if (option == System.IO.SearchOption.TopDirectoryOnly)
							{
								// Equal slash counts mean the entry sits directly in the
								// directory. With "a/", "a/x.txt" (1 slash) is kept and
								// "a/b/x.txt" (2) is skipped. With "" only root files are kept.
								if (CountForwardSlashes(directory) == CountForwardSlashes(theEntry.Name))
								{
									// Top-level results are relative to the directory, while
									// recursive results hold the full entry name.
									string fileName = theEntry.Name.Substring(directory.Length);

									results.Add(fileName);
								}
							}
							else
							{
								results.Add(theEntry.Name);
							}
						}
					}
				}
			}

			return results;
		}

		//**************************************************************************
		// Method       :   GetDirectories
		// Description  :   Gets all the directories in given directory. Can specify
		//                  to search recursively or not.
		//			
		//
		// Exceptions   :   None
		//**************************************************************************
		internal List<string> GetDirectories(string directory, System.IO.SearchOption option)
		{
			// An empty directory means the archive root. Any other value must end in a slash or
			// backslash.
			if (directory.Length > 0)
			{
				if (!directory.EndsWith(@"\") && !directory.EndsWith(@"/"))
				{
					throw new Exception("Not a valid directory path (string must end in backslash)");
				}
			}

			List<string> results = new List<string>();

			using(var s = new ZipInputStream(File.OpenRead(_fileName)))
			{
				if (_password != null && _password.Length > 0)
				{
					s.Password = _password;
				}

				ZipEntry theEntry;

				while ((theEntry = s.GetNextEntry()) != null)
				{
					if (theEntry.Name.StartsWith(directory))
					{
						if (option == SearchOption.TopDirectoryOnly)
						{
							//because selected directory is fixed the length of selected directory
							//will be the split point to get the subdirectory
							string dirName = theEntry.Name.Substring(directory.Length);
							if (dirName.Length > 0)
							{
								//replace all forward slashes with back.
								var splitResults = Path.GetDirectoryName(dirName) + "\\";
								// Path.GetDirectoryName returns backslashes on Windows and forward
								// slashes elsewhere, so both are split on. With directory "a/",
								// entry "a/b/c.txt" gives "b\" and then ["b", ""], so the result
								// is "a/b\".
								var array = splitResults.Split(new string[] { "\\", "/" }, StringSplitOptions.None);

								// An entry directly in the directory, such as "a/c.txt", gives an
								// empty first part and adds nothing.
								if (array[0].Length > 0)
								{
									var dirResult = directory + array[0] + "\\";
									if (!results.Contains(dirResult))
									{
										results.Add(dirResult);
									}
								}
							}
						}
						else
						{ //recursive
							// The parent of each entry is listed once. For example, "a/b/c.txt"
							// gives "a\b\", and a root entry gives "\".
							if (!results.Contains(Path.GetDirectoryName(theEntry.Name) + "\\"))
							{
								results.Add(Path.GetDirectoryName(theEntry.Name) + "\\");
							}
						}
					}
				}
			}

			return results;
		}

		//**************************************************************************
		// Method       :   PrintFiles
		// Description  :   Lists all files, used mainly for debugging purposes.
		//
		//
		// Exceptions   :   None
		//**************************************************************************
		public string PrintFiles()
		{
			string results = "";
			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				var files = zipFile.GetFiles("", System.IO.SearchOption.AllDirectories);

				foreach (var item in files)
				{
					// Each name is prepended, so the output is in reverse archive order.
					results = item + "\n" + results;
				}
			}
			return results;
		}

		//**************************************************************************
		// Method       :   PrintDirectories
		// Description  :   Lists all directories, used mainly for debugging purposes.
		//
		//
		// Exceptions   :   None
		//**************************************************************************
		public string PrintDirectories()
		{
			List<string> results = new List<string>();
			{
				var directory = GetDirectories("", System.IO.SearchOption.AllDirectories);
				foreach (var item in directory)
				{
					results.Add(item);
				}
			}

			string final = "";
			foreach (var item in results)
			{
				// Recursive results already use backslashes. This replace covers any forward slash
				// that is left.
				final = final + item.Replace("/", @"\") + "\n";
			}
			return final;
		}

		//**************************************************************************
		// Function     :   CountForwardSlashes
		// Description  :   Counts the number of foward slashes '/' in the given
		//                  string. 
		//
		// Exceptions   :   None
		//**************************************************************************
		private int CountForwardSlashes(string S)
		{
			int count = 0;
			int lastIndex = 0;

			bool done = false;
			while (!done)
			{
				int index = S.IndexOf("/", lastIndex);
				if (index == -1)
				{
					done = true;
				}
				else
				{
					// The search resumes after the found slash, so each slash is counted once. For
					// example, "a/b/" gives 2.
					lastIndex = index + 1;
					count++;
				}
			}
			return count;
		}

		//**************************************************************************
		// Function     :   CountBackSlashes
		// Description  :   Counts the number of back slashes '\'
		//
		// Exceptions   :   None
		//**************************************************************************
		private int CountBackSlashes(string S)
		{
			int count = 0;
			int lastIndex = 0;

			bool done = false;
			while (!done)
			{
				int index = S.IndexOf(@"\", lastIndex);
				if (index == -1)
				{
					done = true;
				}
				else
				{
					// The search resumes after the found backslash, so each backslash is counted
					// once.
					lastIndex = index + 1;
					count++;
				}
			}
			return count;
		}	
	}

	/// <summary>
	/// Sets the names given to files added to the archive. The stored prefix is used as is, so it
	/// must end in a separator or be empty.
	/// </summary>
	internal class ZipNameTransform : ICSharpCode.SharpZipLib.Core.INameTransform
	{
		private string _directoryToStoreInZip;

		//**************************************************************************
		// Function     :   ZipNameTransform
		// Description  :   constructor for name transform. 
		//
		// Exceptions   :   None
		//**************************************************************************
		public ZipNameTransform(string directoryToStoreInZip)
		{
			_directoryToStoreInZip = directoryToStoreInZip;
		}

		//**************************************************************************
		// Function     :   TransformFile
		// Description  :   Transform an actual file to a file that would be stored
		//                  in the zipfile. for example, 
		//                  C:\folders\folder\data.txt gets converted to 
		//                  data.txt inside the directory to store in zip.
		//
		// Exceptions   :   None
		//**************************************************************************
		public string TransformFile(string name)
		{
			// The source's own folders are dropped, and the name is stored with the zip format's
			// forward slashes. With prefix "HelloFolder\", "C:\x\hello.txt" becomes
			// "HelloFolder/hello.txt".
			return (_directoryToStoreInZip + Path.GetFileName(name)).Replace(@"\", "/");
		}

		//**************************************************************************
		// Function     :   TransformDirectory
		// Description  :   prefixes the directory with the directory to store
		//                  in zip.
		//
		// Exceptions   :   None
		//**************************************************************************
		public string TransformDirectory(string name)
		{
			// The prefix and the name are joined with no separator added.
			return _directoryToStoreInZip + name;
		}
	}

	
}
