/*
 * On first run, copies the bundled eng.db into persistent storage, reads the petdef table once at
 * start, and draws each row as a text area.
 */
using UnityEngine;
using System.IO;

public class Main : MonoBehaviour {

	private string description;
	private DataTable _data;

	void Start () {

		string dbPath = Application.persistentDataPath + "/eng.db";
		if (!File.Exists (dbPath)) {
			TextAsset asset = (TextAsset)Resources.Load ("eng.db");
			File.WriteAllBytes (dbPath, asset.bytes);
			asset = null;
		}
		SqliteDatabase sqlDB = new SqliteDatabase ();
		sqlDB.Open (dbPath);	
		_data = sqlDB.ExecuteQuery("select * from petdef");
		sqlDB.Close ();
	}

	void OnGUI()
	{
		if (_data == null) {
			return;
		}
			
		for(int i= 0; i< _data.Rows.Count; i++)
		{
			DataRow row = _data.Rows[i];
			// Row i sits at y = 10 + 300i, and its text is capped at 200 characters.
			GUI.TextArea( new Rect( 10, 10 + i * 300,200,300), row["kp"] + "\n " + row["word"] + "\n " + row["value"] + "\n " + row["naccess"].ToString () + "\n "+ row["nhits"].ToString(), 200 );
		}
	}
	

}
