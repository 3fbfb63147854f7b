// Stand-in for the SQLite plug-in's SqliteDatabase, DataTable and DataRow; the work is handed on to
// Microsoft.Data.Sqlite. The given SQL runs as it is and every row and column is kept.
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

public class SqliteDatabase
{
	SqliteConnection connection;

	public void Open(string path)
	{
		connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
		connection.Open();
	}

	public DataTable ExecuteQuery(string query)
	{
		var table = new DataTable();
		using (var command = new SqliteCommand(query, connection))
		using (var reader = command.ExecuteReader())
			while (reader.Read())
			{
				var row = new DataRow();
				for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.GetValue(i);
				table.Rows.Add(row);
			}
		return table;
	}

	public void Close() => connection.Close();
}

public class DataTable
{
	public List<DataRow> Rows = new List<DataRow>();
}

public class DataRow
{
	Dictionary<string, object> values = new Dictionary<string, object>();

	public object this[string column]
	{
		get => values[column];
		set => values[column] = value;
	}
}
