/*
 * Loads text assets from Unity's Resources folder by slash-separated path, and writes or reads
 * plain text files on disk. The two resource methods load the same way, but one returns the asset
 * and the other only reports whether it exists.
 */
using UnityEngine;
using System.IO;

public class FileManager
{
        public FileManager ()
        {
        }

        //パスを／区切りで指定したテキスト（リソースフォルダからLoadしてくる
        public static TextAsset readTextFile(string _fileName, bool localResOnly = false){

		TextAsset data = (TextAsset)Resources.Load(_fileName);

		//読み込みエラーの場合はチェックターゲットを記述して、知らせる
		if(data == null)Debug.Log("Error:readFile:_fileName not found["+_fileName+"]");
		return data;
	}
	
	//ファイルCheck(存在するかの確認)
	public static bool checkTextFile(string _fileName){
		TextAsset data = (TextAsset)Resources.Load(_fileName);

		//読み込みエラー
		if(data == null)return false;
		
		return true;
	}
		
	//ファイル書き込み
	public static void saveTextFile(string _path, string _fileName, string _data){
		//Saveファイルパスを作る
		if(!Directory.Exists(_path)){
			Directory.CreateDirectory(_path);
		}
		
		//ファイルに書き込む
		StreamWriter sw = File.CreateText(_path + _fileName);
		sw.Write(_data);
		sw.Close();
	}
	
	//ファイル読み込み
	public static string loadTextFile(string _path, string _fileName){
		//読み込む
		string str = System.IO.File.ReadAllText(_path + _fileName);
		return str;
	}
}
