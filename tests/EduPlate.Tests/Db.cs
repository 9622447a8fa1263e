/*
 * Gives the tests direct access to the test database through MySqlConnector. Scalar opens a fresh
 * connection for each call, binds named parameters and returns the first column of the first row.
 * Load sends a whole SQL file through Scalar. The assembly attribute turns off parallel test runs,
 * so tests that share these tables never interleave.
 */
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EduPlate.Tests
{
    /// <summary>Reads and seeds the test database (MariaDB behind the SQL Server stand-in).</summary>
    public static class Db
    {
        private static readonly string ConnectionString = "Server=127.0.0.1;Port=" +
            (System.Environment.GetEnvironmentVariable("EDU_DB_PORT") ?? "3307") +
            ";Database=eduplate;User ID=edu;Password=edu;Character Set=utf8mb4";

        public static object Scalar(string sql, params (string, object)[] args)
        {
            using var conn = new MySqlConnection(ConnectionString);
            conn.Open();
            using var cmd = new MySqlCommand(sql, conn);
            foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value);
            return cmd.ExecuteScalar();
        }

        /// <summary>Runs a SQL file kept under tests/EduPlate.Tests/Data.</summary>
        public static void Load(string file)
        {
            // The path is taken from the test output directory, so the Data folder must be copied
            // there; the whole file goes to the server as one command.
            var sql = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Data", file));
            Scalar(sql);
        }
    }
}
