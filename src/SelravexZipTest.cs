/*
 * Round-trips a text file through ArchiveHelper's LZMA compression at startup and logs each step
 * on screen; deleting the source between the two calls means the later exists check and read only
 * succeed if decompression recreated it.
 */
using UnityEngine;
using System.IO;

public class SelravexZipTest : MonoBehaviour
{
	
	private void Start ()
	{
		ShowResult( "-init" );
		
		string filePath = Application.persistentDataPath + "/test.txt";
		string zipPath  = Application.persistentDataPath + "/test.zip";
		
		ShowResult( filePath );
		ShowResult( zipPath );
		
		File.WriteAllText( filePath, "alloha ha ha" );
		ArchiveHelper.CompressFile( zipPath, filePath, ArchiveHelper.CompressionType.LZMA );
		
		ShowResult( "-zipping" );
		File.Delete( filePath );
		
		ShowResult( "source file is exsists = " + File.Exists( filePath ) );
		
		
		ShowResult( "-unzipping" );
		ArchiveHelper.DecompressFile( zipPath, filePath, ArchiveHelper.CompressionType.LZMA );
		
		ShowResult( "source file is exsists = " + File.Exists( filePath ) );
		
		
		string content = File.ReadAllText( filePath );
		
		ShowResult( "content = '" + content + "'" );
	}
	
	
	
	
	
	/// <summary>
	/// Holds every logged line; OnGUI redraws it each frame as one full-screen label.
	/// </summary>
	string test = "";

	private void OnGUI()
	{
		GUI.Label( new Rect( 0, 0, Screen.width, Screen.height ), test );
	}


	/// <summary>
	/// Adds each argument as its own line; a null argument throws.
	/// </summary>
	private void ShowResult(params object[] result)
	{
		foreach (var obj in result)
			test += obj.ToString() + "\n";
	}
}
