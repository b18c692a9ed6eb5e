/*
 * Removes outputs of an earlier run, writes FastZip.zip from the testdir folder with password
 * "bob", then creates archive.zip with the same password and adds testdir\file.txt to it.
 */
using System;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.IO;
namespace ZipEncrypt
{
	static class Program
	{
		
		
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			string ArchiveFile = "archive.zip";


			if(File.Exists(ArchiveFile))
			{
				File.Delete(ArchiveFile);
			}
			if(Directory.Exists("test"))
			{
				Directory.Delete("test");
			}
			if(File.Exists("FastZip.zip"))
			{
				File.Delete("FastZip.zip");
			}

			FastZip exampleFastZip = new FastZip();
			exampleFastZip.CreateEmptyDirectories = true;
			exampleFastZip.Password = "bob";
			// The true argument recurses into subfolders, and a null filter takes every file.
			exampleFastZip.CreateZip("FastZip.zip","testdir", true, null);


			if(File.Exists(ArchiveFile))
			{
				File.Delete(ArchiveFile);
			}
			ZipArchive exampleArchive = new ZipArchive(ArchiveFile, "bob");
			// An empty destination stores the file at the archive root as "file.txt", and true
			// overwrites an existing entry of that name.
			exampleArchive.AddFile(@"testdir\file.txt", "", true);
			
			Console.WriteLine("Hopefully wrote a archive.zip with password 'bob'");
		}

		
	}
}
