// Stand-in for Finisar.SQLite (not served): the connection, command and adapter the grid's DataRetriever
// names, handing the work on to Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
    public class SQLiteConnection
    {
        private readonly SqliteConnection m_Connection;

        public SQLiteConnection(string p_ConnectionString) { m_Connection = new SqliteConnection(p_ConnectionString); }
        public void Open() { m_Connection.Open(); }
        public SQLiteCommand CreateCommand() { return new SQLiteCommand(m_Connection.CreateCommand()); }
    }

    public class SQLiteCommand
    {
        internal readonly SqliteCommand m_Command;

        internal SQLiteCommand(SqliteCommand p_Command) { m_Command = p_Command; }
    }

    public class SQLiteDataAdapter { }
}
