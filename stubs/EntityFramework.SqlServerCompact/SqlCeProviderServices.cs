// Stand-in for SQL Server Compact 4.0's Entity Framework 6 provider. SQL Server Compact does not run
// here, so the database is a SQLite file at the connection string's Data Source: EF6's own SQL Server
// provider ("2008") and migration generator write the SQL, which is rewritten to SQLite and run by
// System.Data.SQLite.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Data.Entity.Migrations.Utilities;
using System.Data.Entity.SqlServer;
using System.Data.SQLite;
using System.IO;

namespace System.Data.Entity.SqlServerCompact
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "System.Data.SqlServerCe.4.0";

        private const string ManifestToken = "2008";

        public static SqlCeProviderServices Instance { get; } = new SqlCeProviderServices();

        private SqlCeProviderServices()
        {
            AddDependencyResolver(new SingletonDependencyResolver<DbProviderFactory>(SQLiteFactory.Instance, ProviderInvariantName));
            AddDependencyResolver(new SingletonDependencyResolver<IProviderInvariantName>(new InvariantName(), factory => factory is SQLiteFactory));
            AddDependencyResolver(new SingletonDependencyResolver<Func<MigrationSqlGenerator>>(() => new SqliteMigrationSqlGenerator(), ProviderInvariantName));
            AddDependencyResolver(new SingletonDependencyResolver<IDbConnectionFactory>(new SqlCeConnectionFactory()));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection) => ManifestToken;

        /// <summary>
        /// The manifestToken argument is ignored: the SQL Server provider's "2008" manifest is
        /// always returned, so the store types are SQL Server's, unlike SQL Server Compact's own
        /// provider, which returns its Compact manifest.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) =>
            SqlProviderServices.Instance.GetProviderManifest(ManifestToken);

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var prototype = SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            var command = new SQLiteCommand(TSqlToSqlite.Rewrite(prototype.CommandText));
            foreach (DbParameter parameter in prototype.Parameters)
            {
                command.Parameters.Add(new SQLiteParameter(parameter.ParameterName, parameter.DbType)
                {
                    Direction = parameter.Direction,
                    IsNullable = parameter.IsNullable,
                    Value = parameter.Value
                });
            }

            return CreateCommandDefinition(command);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) =>
            File.Exists(DatabaseFile(connection));

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) =>
            SQLiteConnection.CreateFile(DatabaseFile(connection));

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) =>
            File.Delete(DatabaseFile(connection));

        private static string DatabaseFile(DbConnection connection) =>
            new SQLiteConnectionStringBuilder(connection.ConnectionString).DataSource;

        private sealed class InvariantName : IProviderInvariantName
        {
            public string Name => ProviderInvariantName;
        }

        /// <summary>
        /// Opens the SQL Server Compact connection strings that the contexts are given as SQLite connections.
        /// </summary>
        private sealed class SqlCeConnectionFactory : IDbConnectionFactory
        {
            public DbConnection CreateConnection(string nameOrConnectionString)
            {
                var sqlCe = new DbConnectionStringBuilder { ConnectionString = nameOrConnectionString };
                var sqlite = new SQLiteConnectionStringBuilder { DataSource = (string)sqlCe["Data Source"] };
                if (sqlCe.TryGetValue("SSCE:Default Lock Timeout", out var lockTimeout))
                    sqlite.BusyTimeout = Convert.ToInt32(lockTimeout);
                return new SQLiteConnection(sqlite.ConnectionString);
            }
        }

        private sealed class SqliteMigrationSqlGenerator : SqlServerMigrationSqlGenerator
        {
            /// <summary>
            /// providerManifestToken is ignored and "2008" is passed on instead, so the SQL is
            /// always generated for SQL Server first.
            /// </summary>
            public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
            {
                foreach (var statement in base.Generate(migrationOperations, ManifestToken))
                {
                    statement.Sql = TSqlToSqlite.Rewrite(statement.Sql);
                    yield return statement;
                }
            }

            // SQLite has no system objects to mark.
            protected override void GenerateMakeSystemTable(CreateTableOperation createTableOperation, IndentedTextWriter writer)
            {
            }
        }
    }
}
