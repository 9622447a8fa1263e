// STAND-IN FOR SQL SERVER. SQL Server can't run here, so this small TDS server (the protocol that
// System.Data.SqlClient speaks) takes its place for EduPlate and hands every call on to MariaDB.
// It covers only what the EduPlate client (Mono's System.Data.SqlClient) sends: PRELOGIN without
// encryption, LOGIN7, SQL batches run as they stand, RPC calls to stored procedures (run as CALL,
// OUTPUT values sent back), the parameter query of SqlCommandBuilder.DeriveParameters (answered
// from information_schema.PARAMETERS), errors as ERROR tokens, and the column types the schema
// uses. It is not a SQL Server and translates no T-SQL.
//
// Settings (environment variables, defaults below):
//   EDU_TDS_PORT    port to listen on, 127.0.0.1 only
//   EDU_DB_PORT     port of the MariaDB that does the work (127.0.0.1, database eduplate)
//   EDU_MARIADB     or its whole MySqlConnector connection string
//   EDU_TDS_TRACE   1 = print every request (SQL text, procedure and parameters) to stdout
using System.Net;
using System.Net.Sockets;

namespace EduPlate.SqlServerStandIn;

static class Program
{
    public const int DefaultPort = 1533;
    public const string DefaultMariaDb =
        "Server=127.0.0.1;Port={0};Database=eduplate;User ID=edu;Password=edu;Allow User Variables=true;" +
        "Character Set=utf8mb4;Convert Zero Datetime=true;GuidFormat=None;Treat Tiny As Boolean=true";
    public const string ServerName = "EDUPLATE";

    public static bool Trace;

    static int Main()
    {
        int port = int.TryParse(Environment.GetEnvironmentVariable("EDU_TDS_PORT"), out var p) ? p : DefaultPort;
        string cs = Environment.GetEnvironmentVariable("EDU_MARIADB");
        if (string.IsNullOrWhiteSpace(cs)) cs = string.Format(DefaultMariaDb, Environment.GetEnvironmentVariable("EDU_DB_PORT") ?? "3307");
        Trace = Environment.GetEnvironmentVariable("EDU_TDS_TRACE") == "1";

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in (TDS) listening on 127.0.0.1:{port}, handing calls on to MariaDB");
        int next = 0;
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var session = new Session(client, cs, Interlocked.Increment(ref next));
            new Thread(session.Run) { IsBackground = true, Name = "tds-" + next }.Start();
        }
    }
}
