/*
 * Holds the host, port, database, user and password of a PostgreSQL connection, parsed from a
 * connection string and rebuilt into one with Npgsql's builder, so that one part, such as the
 * database, can be changed on its own.
 */
using Npgsql;

namespace CalvaTra.Core.Modules.Configuration.Companies.Models
{
    /// <summary>
    /// The parts of a PostgreSQL connection string; ToString builds the connection string again.
    /// </summary>
    public class PostgresConnectionInfo
    {
        public PostgresConnectionInfo()
        {
        }

        public PostgresConnectionInfo(string connectionString)
        {
            // Settings other than these five are dropped, so ToString gives back a string with
            // only these parts.
            var builder = new NpgsqlConnectionStringBuilder(connectionString);
            Server = builder.Host;
            Port = builder.Port;
            Database = builder.Database;
            UserId = builder.Username;
            Password = builder.Password;
        }

        public string Server { get; set; }
        /// <summary>
        /// PostgreSQL's default port; it is kept only when the parameterless constructor is used.
        /// </summary>
        public int Port { get; set; } = 5432;
        public string Database { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }

        public override string ToString()
        {
            return new NpgsqlConnectionStringBuilder
            {
                Host = Server,
                Port = Port,
                Database = Database,
                Username = UserId,
                Password = Password
            }.ConnectionString;
        }
    }
}
