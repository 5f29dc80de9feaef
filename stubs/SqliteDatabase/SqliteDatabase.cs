// Stand-in for the SQLite wrapper plugin the game used (class SqliteDatabase with DataTable and
// DataRow): a small replacement that hands every statement on to Microsoft.Data.Sqlite, with
// values bound as parameters (":name" in the SQL, "name" as the key).
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

public class SqliteDatabase
{
    private readonly string connectionString;

    public SqliteDatabase(string dbPath)
    {
        connectionString = new SqliteConnectionStringBuilder { DataSource = dbPath, Pooling = false }.ToString();
    }

    public DataTable ExecuteQuery(string query)
    {
        return ExecuteQuery(query, null);
    }

    public DataTable ExecuteQuery(string query, IDictionary<string, object> parameters)
    {
        using (var connection = Open())
        using (var command = Command(connection, query, parameters))
        using (var reader = command.ExecuteReader())
        {
            var table = new DataTable();
            while (reader.Read())
            {
                var row = new DataRow();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }

    /// <summary>Runs one or more statements that return no rows; gives the count of rows changed.</summary>
    public int ExecuteNonQuery(string query, IDictionary<string, object> parameters = null)
    {
        using (var connection = Open())
        using (var command = Command(connection, query, parameters))
        {
            return command.ExecuteNonQuery();
        }
    }

    private SqliteConnection Open()
    {
        var connection = new SqliteConnection(connectionString);
        connection.Open();
        return connection;
    }

    private static SqliteCommand Command(SqliteConnection connection, string query, IDictionary<string, object> parameters)
    {
        var command = connection.CreateCommand();
        command.CommandText = query;
        if (parameters != null)
        {
            foreach (var pair in parameters)
            {
                command.Parameters.AddWithValue(":" + pair.Key, pair.Value ?? DBNull.Value);
            }
        }
        return command;
    }
}

public class DataTable
{
    public List<DataRow> Rows = new List<DataRow>();

    public DataRow this[int index]
    {
        get { return Rows[index]; }
    }
}

/// <summary>One row: column name to value (long, double, string, byte[] or null).</summary>
public class DataRow : Dictionary<string, object>
{
}
