// Stand-in for the SQLiteKit Unity plugin's SQLiteQuery (library stand-in on Microsoft.Data.Sqlite, not the real SQLiteKit).
using System;
using Microsoft.Data.Sqlite;

// Global namespace on purpose: the game uses SQLiteDB and SQLiteQuery with no using directive.
public class SQLiteQuery
{
	SqliteCommand command;
	SqliteDataReader reader;

	// Prepares the statement on an open database; rows are read with Step().
	public SQLiteQuery(SQLiteDB db, string sql) {
		if (db == null || db.connection == null) throw new InvalidOperationException("SQLiteQuery: the database is not open");
		command = db.connection.CreateCommand();
		command.CommandText = sql;
		command.Prepare();
	}

	// Moves to the next row; false after the last one.
	public bool Step() {
		if (command == null) throw new ObjectDisposedException("SQLiteQuery");
		if (reader == null) reader = command.ExecuteReader();
		return reader.Read();
	}

	// Value of the named column in the current row as text; NULL gives "".
	public string GetString(string column) {
		int i = Column(column);
		return reader.IsDBNull(i) ? string.Empty : reader.GetString(i);
	}

	// Value of the named column in the current row as an int; NULL gives 0.
	public int GetInteger(string column) {
		int i = Column(column);
		return reader.IsDBNull(i) ? 0 : reader.GetInt32(i);
	}

	int Column(string column) {
		if (reader == null) throw new InvalidOperationException("SQLiteQuery: call Step() before reading a column");
		return reader.GetOrdinal(column);
	}

	// Frees the statement. Harmless when called again.
	public void Release() {
		if (reader != null) {
			reader.Dispose();
			reader = null;
		}
		if (command != null) {
			command.Dispose();
			command = null;
		}
	}
}
