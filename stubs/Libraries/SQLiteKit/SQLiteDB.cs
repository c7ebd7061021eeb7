// Stand-in for the SQLiteKit Unity plugin's SQLiteDB (library stand-in on Microsoft.Data.Sqlite, not the real SQLiteKit).
using System;
using System.IO;
using Microsoft.Data.Sqlite;

// Global namespace on purpose: the game uses SQLiteDB and SQLiteQuery with no using directive.
public class SQLiteDB
{
	internal SqliteConnection connection;
	string tempPath;

	public SQLiteDB() {
	}

	// The name is only a label in SQLiteKit; the data comes from the stream.
	// Copies the whole stream, from offset 0 whatever its position, to a temporary file and opens that file.
	// The game writes the bytes into a MemoryStream and passes it without rewinding; that is the one kind taken here.
	public void OpenStream(string name, Stream stream) {
		MemoryStream ms = stream as MemoryStream;
		if (ms == null) throw new ArgumentException("SQLiteDB.OpenStream stand-in takes a MemoryStream", "stream");
		Close();
		string path = Path.Combine(Path.GetTempPath(), "sqlitekit-" + Guid.NewGuid().ToString("N") + ".db");
		File.WriteAllBytes(path, ms.ToArray());
		tempPath = path;
		SqliteConnectionStringBuilder csb = new SqliteConnectionStringBuilder {
			DataSource = path,
			Mode = SqliteOpenMode.ReadWrite,
			Pooling = false
		};
		try {
			connection = new SqliteConnection(csb.ToString());
			connection.Open();
		} catch {
			Close();
			throw;
		}
	}

	// Closes the database and deletes the temporary copy. Harmless when called again or when never opened.
	public void Close() {
		if (connection != null) {
			connection.Dispose();
			connection = null;
		}
		if (tempPath != null) {
			try {
				File.Delete(tempPath);
			} catch (IOException) {
			} catch (UnauthorizedAccessException) {
			}
			tempPath = null;
		}
	}
}
