using System;
using System.Data;
using Npgsql;

namespace BELTATRO.DAL.Service
{
    /// <summary>
    /// The one place that holds the connection string (set by the Shell from App.config, by the tests
    /// from BELTATRO_DB), and the base of every DAL class: each call opens its own connection, which
    /// Npgsql enlists in an ambient TransactionScope.
    /// </summary>
    public abstract class DataAccess
    {
        public static string ConnectionString { get; set; }

        protected static NpgsqlCommand Command(NpgsqlConnection connection, string sql, object[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i + 1 < parameters.Length; i += 2)
                command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
            return command;
        }

        /// <summary>Runs one command of one or more SELECTs; Tables[n] is the n-th result set.</summary>
        /// <param name="parameters">name, value, name, value, ...</param>
        protected static DataSet GetDataSet(string sql, params object[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            using (var adapter = new NpgsqlDataAdapter(Command(connection, sql, parameters)))
            {
                var dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        protected static DataTable GetDataTable(string sql, params object[] parameters)
        {
            return GetDataSet(sql, parameters).Tables[0];
        }

        /// <summary>Runs a statement and returns the first column of its first row (an INSERT ... RETURNING id).</summary>
        protected static object ExecuteScalar(string sql, params object[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (var command = Command(connection, sql, parameters))
                    return command.ExecuteScalar();
            }
        }

        protected static int ExecuteNonQuery(string sql, params object[] parameters)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (var command = Command(connection, sql, parameters))
                    return command.ExecuteNonQuery();
            }
        }
    }
}
