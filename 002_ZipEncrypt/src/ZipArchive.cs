using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.IO;

namespace ZipEncrypt
{
	/// <summary>
	/// Each method opens its own ZipFileEnhanced and disposes it, so no handle on the archive stays
	/// open between calls.
	/// </summary>
	public class ZipArchive
	{
		//directory marker
		const string emptyDirFileName = "_empty_directory_marker";

		//global fields
		string _fileName;
		/// <summary>
		/// A null or empty password means entries are written and read without encryption.
		/// </summary>
		string _password;

		//**************************************************************************
		// Function     :   
		//              :   constructor for a ziparchive object, will create a
		//              :   zip archive with the given filename and password.
		//              :	DO NOT USE PATHS with backslashes i.e. \
		//              : Use paths with a forward slash instead /
		//              : \ backslashes are reserved keyword
		//              : 
		//              : EXAMPLE: ArchiveFolder/Folder2/New folder/file.txt
		//              : 
		// Exceptions   :   Various throws for when invalid operations are done
		//              : trying to remove a file that does not exist, adding a 
		//              : file that already exists, destination file already exists
		//              : while decompressing. 
		//              : Empty folders are held within a zip archive by making
		//              : a zip archive with a /_empty_directory_marker folder inside
		//              : that folder (or directory).
		//				: 
		//**************************************************************************
		public ZipArchive(string filename, string password)
		{
			_fileName = filename;
			_password = password;

			// An existing file is kept as it is, and the given password is not checked against it.
			FileInfo fi = new FileInfo(filename);

			//create the archive if it doesn't exist. 
			if (!fi.Exists)
			{
				// The parent folder is created first, because File.Create fails if it is missing.
				if (!fi.Directory.Exists)
				{
					fi.Directory.Create();
				}

				using (ZipOutputStream zos = new ZipOutputStream(File.Create(filename)))
				{
					if (_password != null && _password.Length > 0)
					{
						zos.Password = _password;
					}

					// Finish writes an empty central directory, so the new file is a valid empty
					// zip that ZipFile can open later.
					zos.Finish();
				}

			}
		}

		//**************************************************************************
		// Function     :  GetFiles 
		// Description  :  function, will return a list of files optionally recursive. 
		//              : 
		//              : 
		// RETURNS      :  List<String> as a list of strings. 
		//              :  
		// Exceptions   :   
		//**************************************************************************
		public List<string> GetFiles(string directory, System.IO.SearchOption option)
		{
			// Zip entry names use forward slashes, so the caller may pass either kind.
			directory = ConvertBackSlashesToForwardSlashes(directory);

			List<string> results = new List<string>();

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				results = zipFile.GetFiles(directory, option);
			}

			return results;
		}

		//**************************************************************************
		// Function     :  ConvertForwardSlashesToBackSlashes(string)
		// Description  :  converts normal style to windows.
		//             
		// 
		// RETURNS      :  string with canged slashes.
		//              :  
		// Exceptions   :   
		//**************************************************************************
		internal string ConvertForwardSlashesToBackSlashes(string S)
		{
			return S.Replace("/", @"\");
		}

		//**************************************************************************
		// Function     :  ConvertBackSlashesToForwardSlashes(string)
		// Description  :  converts windows style slashes to normal unix style.
		//             
		// 
		// RETURNS      :  string with canged slashes.
		//              :  
		// Exceptions   :   
		//**************************************************************************
		internal string ConvertBackSlashesToForwardSlashes(string S)
		{
			return S.Replace(@"\", "/");
		}

		//**************************************************************************
		// Function     :  GetDirectories 
		// Description  :  function, will return a list of directories optionally recursive.
		//             
		// 
		// RETURNS      :  List<string>
		//              :  
		// Exceptions   :   
		//**************************************************************************
		public List<string> GetDirectories(string directory, System.IO.SearchOption option)
		{
			// The directory must be empty or end in a separator, or ZipFileEnhanced.GetDirectories
			// throws. Results can mix "/" and "\".
			directory = ConvertBackSlashesToForwardSlashes(directory);

			List<string> results = new List<string>();

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				results = zipFile.GetDirectories(directory, option);
			}

			return results;
		}

		//**************************************************************************
		// Function     :  PrintFiles
		// Description  :  test function used for listing all files in an archive.
		//			  
		// 
		// RETURNS      :  string with all the files separated by newlines. 
		//              :  
		// Exceptions   :   
		//**************************************************************************
		internal string PrintFiles()
		{
			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				return zipFile.PrintFiles();
			}
		}

		//**************************************************************************
		// Function     :  PrintDirectories
		// Description  :  test function used for listing all directories in an archive.
		//			  
		// 
		// RETURNS      :  string with all the directories separated by newlines. 
		//              :  
		// Exceptions   :   
		//**************************************************************************
		internal string PrintDirectories()
		{
			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				return zipFile.PrintDirectories();
			}
		}

		//**************************************************************************
		// Function     :  FileExists
		// Description  :  check whether the given file exists in the archive
		//			  
		// 
		// RETURNS      :  bool, true if exists, false if doesn't exist.
		//              :  
		// Exceptions   :   
		//**************************************************************************
		public bool FileExists(string file)
		{
			file = ConvertBackSlashesToForwardSlashes(file);

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				// The match is exact and case-sensitive, because ignoreCase is false.
				int index = zipFile.FindEntry(file, false);
				if (index == -1) //file not found?
				{
					return false;
				}
			}

			return true;
		}

		//**************************************************************************
		// Function     :  DirectoryExists
		// Description  :  check whether the directory exists. Needs to end in backslash
		//              :  e.g. directory\ or directory\folder2\
		// 
		// RETURNS      :  bool true if exists, false if doesn't exist.
		//              :  
		// Exceptions   :   Invalid argument
		//**************************************************************************
		public bool DirectoryExists(string directoryName)
		{
			directoryName = ConvertBackSlashesToForwardSlashes(directoryName);

			// A name with no trailing slash returns false instead of throwing.
			if (!directoryName.EndsWith(@"/"))
			{
				return false;
			}

			List<string> results = new List<string>();


			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				results = zipFile.GetDirectories("", System.IO.SearchOption.AllDirectories);

				foreach (var item in results)
				{
					if (ConvertBackSlashesToForwardSlashes(item).StartsWith(directoryName))
					{
						return true;
					}
				}

				return false;	
			}
		}

		//**************************************************************************
		// Function     :  FileLength
		// Description  :  gets the file length of a file in the archive. 
		//			  
		// 
		// RETURNS      :  long - with the length.  
		//              :  
		// Exceptions   :   Invalid argument 
		//**************************************************************************
		public long FileLength(string file)
		{
			file = ConvertBackSlashesToForwardSlashes(file);

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				int index = zipFile.FindEntry(file, false);
				if (index == -1) //file not found?
				{
					throw new Exception("Tried to find the length of a file in the zip that does not exist!");
				}

				// Size is the uncompressed length of the entry.
				return zipFile[index].Size;
			}
		}

		//**************************************************************************
		// Function     :  GetDate
		// Description  :  gets the date of the file as given by the archive. 
		//			  
		// 
		// RETURNS      : datetime object. 
		//              :  
		// Exceptions   :   Invalid argument
		//**************************************************************************
		public DateTime GetDate(string file)
		{
			file = ConvertBackSlashesToForwardSlashes(file);

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				if (zipFile.FindEntry(file, false) == -1) //file not found?
				{
					throw new Exception("File doesn't exist in archive!");
				}

				// The zip format stores a DOS timestamp, so the value has two-second resolution
				// and no time zone.
				return zipFile.GetEntry(file).DateTime;
			}
		}


		//**************************************************************************
		// Function     :   
		// Description  :   adds file into a zip archive. Destination of the 
		//              : ZipFile is what determines the name and location of the 
		//              : files placement within the archive.
		//              : example:
		//              : AddFile("test\test3\hello.txt", @"HelloFolder\", false);
		//              : within the zip archive the file will be added to 
		//              : HelloFolder\hello.txt
		//
		// Exceptions   :   Invalid argument
		//**************************************************************************
		public void AddFile(string fileToCompressPath, string destinationDirectoryInZip, bool overWrite)
		{
			// The destination must end in a backslash, or be empty to place the file at the root.
			if (!destinationDirectoryInZip.EndsWith(@"\"))
			{
				if (destinationDirectoryInZip.Length > 0)
				{
					throw new Exception("Not a valid directory path (string must end in backslash)");
				}
			}


			FileInfo fi = new FileInfo(fileToCompressPath);
			string filename = fi.Name;

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				//check whether it exist and only print error is overWrite is false;
				string entryName = ConvertBackSlashesToForwardSlashes(destinationDirectoryInZip + filename);
				if ((zipFile.FindEntry(entryName, false) != -1) && (overWrite == false))
				{
					throw new Exception("File already exists but you did not specify overwrite!");
				}

				zipFile.BeginUpdate();
				// The transform is set after BeginUpdate and before Add, so the stored name is the
				// destination plus the file name only. For example, "test\test3\hello.txt" with
				// "HelloFolder\" is stored as "HelloFolder/hello.txt".
				zipFile.NameTransform = new ZipNameTransform(destinationDirectoryInZip);

				//delete the file if it exists by looking at the entry directly (speed optimization on the UpdateFile function). 
				if (zipFile.FindEntry(entryName, false) != -1)
				{
					zipFile.Delete(filename);
				}

				zipFile.Add(fileToCompressPath);
				// Nothing is written to the archive until CommitUpdate.
				zipFile.CommitUpdate();
			}
		}

		//**************************************************************************
		// Function     :   
		// Description  :   adds file into a zip archive. Destination of the 
		//              : ZipFile is what determines the name and location of the 
		//              : directory placement within the archive.
		//              : example:
		//              : AddDirectory(@"Archive2\Folder2\New folder\");
		//              : Will create a directory with a forward slash
		//              : this is functionality is embodied by the _empty_directory_marker
		//              : explained within the constructor of this object.
		//
		// Exceptions   :   Invalid argument
		//**************************************************************************
		public void AddDirectory(string pathOfDirToAdd)
		{
			// A folder is stored as an empty marker file inside it, so "A\B\" becomes the entry
			// "A\B\_empty_directory_marker".
			if (!pathOfDirToAdd.EndsWith(@"\"))
			{
				throw new Exception("Not a valid directory path (string must end in backslash)");
			}

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				//it exists so just skip it.
				if (zipFile.FindEntry(pathOfDirToAdd, false) != -1)
				{
					return;
				}

				zipFile.BeginUpdate();
				zipFile.NameTransform = new ZipNameTransform(pathOfDirToAdd);

				// The temp file is zero length and is closed before Add so that ZipFile can open
				// it.
				StreamWriter sw = new StreamWriter(File.Create(System.IO.Path.GetTempPath() + emptyDirFileName));
				sw.Close(); //release resources.

				zipFile.Add(System.IO.Path.GetTempPath() + emptyDirFileName);
				zipFile.CommitUpdate();

			}

			//delete if it exists.
			if (File.Exists(System.IO.Path.GetTempPath() + emptyDirFileName))
			{
				File.Delete(Path.GetTempPath() + emptyDirFileName);
			}
		}

		//**************************************************************************
		// Function     :   RemoveFile
		// Description  :   Remove a file from the archive. 
		//              :   
		//
		//              :   
		// Exceptions   :   Invalid argument
		//**************************************************************************
		public void RemoveFile(string pathFileToDelete)
		{
			pathFileToDelete = ConvertBackSlashesToForwardSlashes(pathFileToDelete);

			// A file at the root has no folder, so its prefix stays empty.
			string directoryPart = System.IO.Path.GetDirectoryName(pathFileToDelete);
			directoryPart = directoryPart.Length > 0 ? directoryPart + @"\" : "";
			string filePart = System.IO.Path.GetFileName(pathFileToDelete);

			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				// Existence is checked before BeginUpdate, so an error leaves the archive
				// unchanged.
				if (zipFile.FindEntry(pathFileToDelete, false) == -1) //the file exists?
				{
					throw new Exception("Trying to remove a file that doesn't exist in archive!");
				}

				zipFile.BeginUpdate();
				// The transform is set before Delete so that the bare file name is looked up with
				// directoryPart as its prefix.
				zipFile.NameTransform = new ZipNameTransform(directoryPart);
				zipFile.Delete(filePart);	
				zipFile.CommitUpdate();

			}
		}

		//**************************************************************************
		// Function     :   RemoveDirectory
		// Description  :   Remove a full directory from the archive. 
		//              :   
		//
		//              :   
		// Exceptions   :   Invalid argument
		//**************************************************************************
		public void RemoveDirectory(string directory)
		{
			// GetFiles lists only file entries. Each RemoveFile commits on its own, so the archive
			// is rewritten once per file. An empty list does nothing.
			List<string> results = GetFiles(directory, SearchOption.AllDirectories);
			
			foreach (var item in results)
			{
				RemoveFile(item);
			}
		}

		//**************************************************************************
		// Function     :   Extract
		// Description  :   file is internal name i.e. /files/data1/item.txt
		//              :   directory is where you want to save the file i.e. C:/my/files/folder/item.txt
		//              : if directory does not exist, we will create it. If file
		//              : exists and overwrite is set, will replace, otherwise will
		//              : throw exception. 
		//              : 
		// Exceptions   :   Invalid argument
		//**************************************************************************
		public void Extract(string file, string destination, bool overwrite)
		{
			file = ConvertBackSlashesToForwardSlashes(file);

			long offset;
			long size = 0;

			// The first pass checks that the entry exists and checks the overwrite rule before
			// anything is written to disk.
			using (ZipFileEnhanced zipFile = new ZipFileEnhanced(_fileName, _password))
			{
				int index = zipFile.FindEntry(file, false);
				if (index == -1) //the file to decompress exists?
				{
					throw new Exception("Trying to remove a file that doesn't exist in archive!");
				}

				if (File.Exists(destination) && overwrite == false)
				{
					throw new Exception("Destination file already exists, and not set to overwrite.");
				}

				offset = zipFile[index].Offset;
				size = zipFile[index].Size;
			}


			// The second pass walks the entries in order, because ZipInputStream decrypts and
			// decompresses only the entry it is positioned on.
			using (ZipInputStream s = new ZipInputStream(File.OpenRead(_fileName)))
			{

				if (_password != null && _password.Length > 0)
				{
					s.Password = _password;
				}

				//find the given file entry.
				ZipEntry theEntry;
				bool foundEntry = false;

				while (foundEntry == false)
				{
					theEntry = s.GetNextEntry();
					if (theEntry.Name == file)
					{
						foundEntry = true;
					}
				}

				//put the file where the user wants it. 
				string directoryName = System.IO.Path.GetDirectoryName(destination);
				// The destination is a full file path. If it ends in a separator, fileName is
				// empty and no file is written.
				string fileName = System.IO.Path.GetFileName(destination);

				// create directory
				if (directoryName.Length > 0)
				{
					System.IO.Directory.CreateDirectory(directoryName);
				}


				if (fileName != String.Empty)
				{
					using (FileStream streamWriter = File.Create(destination))
					{
						int size2 = 2048;
						byte[] data = new byte[2048];
						while (true)
						{
							// Once positioned, Read returns this entry's decompressed bytes and
							// returns 0 at the end of the entry.
							size2 = s.Read(data, 0, data.Length);
							if (size2 > 0)
							{
								streamWriter.Write(data, 0, size2);
							}
							else
							{
								break;
							}
						}
					}
				}
			}
		}
	}
}
