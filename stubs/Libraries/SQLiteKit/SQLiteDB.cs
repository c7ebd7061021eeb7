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
	// The game writes the bytes into a MemoryStream and passes it without rewinding.
	public void OpenStream(string name, Stream stream) {
		if (stream == null) throw new ArgumentNullException("stream");
		Close();
		string path = Path.Combine(Path.GetTempPath(), "sqlitekit-" + Guid.NewGuid().ToString("N") + ".db");
		MemoryStream ms = stream as MemoryStream;
		if (ms != null) {
			File.WriteAllBytes(path, ms.ToArray());
		} else {
			if (!stream.CanSeek) throw new ArgumentException("SQLiteDB.OpenStream needs a seekable stream", "stream");
			long keep = stream.Position;
			stream.Position = 0;
			using (FileStream fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write)) {
				stream.CopyTo(fs);
			}
			stream.Position = keep;
		}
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
