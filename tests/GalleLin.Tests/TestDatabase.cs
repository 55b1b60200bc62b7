using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Npgsql;

namespace GalleLin.Tests
{
    /// <summary>
    /// The host fixtures' PostgreSQL (127.0.0.1, role ultra) with the schema files of
    /// GalleLin.DataProvider/Database/postgres, and free loopback ports.
    /// </summary>
    public static class TestDatabase
    {
        public static string Connection(string database) => $"Host=127.0.0.1;Database={database};Username=ultra;Password=ultra";

        /// <summary>Drops and creates the database, then loads the schema files matching each pattern, in name order.</summary>
        public static void Create(string name, params string[] patterns)
        {
            // The earlier fixtures' idle pooled connections would otherwise add up past the server's limit.
            NpgsqlConnection.ClearAllPools();
            Execute("postgres", $"DROP DATABASE IF EXISTS \"{name}\" WITH (FORCE)");
            Execute("postgres", $"CREATE DATABASE \"{name}\"");
            foreach (var pattern in patterns)
                foreach (var file in Directory.GetFiles(SchemaDir(), pattern).OrderBy(x => x, StringComparer.Ordinal))
                    Execute(name, File.ReadAllText(file));
        }

        public static void Execute(string database, string sql, params (string Name, object Value)[] values) => Run(database, sql, values, cmd => cmd.ExecuteNonQuery());

        /// <summary>Runs SQL with the values as parameters @p0, @p1, ...</summary>
        public static Task ExecuteAsync(string database, string sql, params object[] values) =>
            Task.Run(() => Execute(database, sql, values.Select((value, i) => ("p" + i, value)).ToArray()));

        /// <summary>The query's first value; null for none or NULL.</summary>
        public static object Scalar(string database, string sql, params (string Name, object Value)[] values)
        {
            var result = Run(database, sql, values, cmd => cmd.ExecuteScalar());
            return result == DBNull.Value ? null : result;
        }

        private static T Run<T>(string database, string sql, (string Name, object Value)[] values, Func<NpgsqlCommand, T> run)
        {
            using var conn = new NpgsqlConnection(Connection(database));
            conn.Open();
            using var cmd = new NpgsqlCommand(sql, conn);
            foreach (var (name, value) in values)
                cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
            return run(cmd);
        }

        public static string SchemaDir()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "GalleLin.DataProvider", "Database", "postgres");
                if (Directory.Exists(path))
                    return path;
            }
            throw new DirectoryNotFoundException("GalleLin.DataProvider/Database/postgres");
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
