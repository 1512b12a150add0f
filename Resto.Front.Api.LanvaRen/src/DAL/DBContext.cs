using System.Data.Entity;
using System.Data.Entity.SqlServerCompact;
using System.IO;
using System.Reflection;
using Resto.Front.Api.LanvaRen.DAL.Models;
using Resto.Front.Api.LanvaRen.Migrations;

namespace Resto.Front.Api.LanvaRen.DAL
{
  /// <summary>
  /// Db Context configurations
  /// </summary>
  [DbConfigurationType(typeof(DBContextConfig))]
  internal class PluginDbContext : DbContext
  {
    /// <summary>
    /// The lock timeout is in milliseconds, so 300000 means waiting up to five minutes on a locked
    /// row. The database file is capped at 2048 MB.
    /// </summary>
    private const string ConnectionStringFormat =
      "Persist Security Info = False; Data Source = {0}; File Mode = 'Read Write'; " +
      "Max Database Size = 2048; SSCE:Default Lock Timeout=300000; Flush interval = 1";

    private static string _storageFolderPath;

    public DbSet<Payment> Payments { get; set; }

    private static string ConnectionString => string.Format(ConnectionStringFormat, DatabaseFileFullPath);

    public PluginDbContext()
      : base(ConnectionString)
    {
      // The initializer is set on every construction, so each new context runs migrations up to
      // the latest Configuration before use.
      Database.SetInitializer(new MigrateDatabaseToLatestVersion<PluginDbContext, Configuration>());
      Database.CreateIfNotExists();
    }

    /// <summary>
    /// Полный путь к файлу базы
    /// </summary>
    private static string DatabaseFileFullPath => Path.Combine(StorageFolderPath, DbFileName);

    /// <summary>
    /// Путь к папке хранилища (внутренние подкаталоги)
    /// </summary>
    private static string StorageFolderPath
    {
      get
      {
        if (string.IsNullOrEmpty(_storageFolderPath))
        {
          // The path is cached after the first call. The folder is named after the plugin assembly
          // inside the host's data storage directory.
          _storageFolderPath = Path.Combine(RootFolderName, SubFolderName);
        }

        // на всякий случай создаем папку
        Directory.CreateDirectory(_storageFolderPath);

        return _storageFolderPath;
      }
    }

    /// <summary>
    /// Путь к внутреннему подкаталогу (имя подкаталога совпадает с именем сборки плагина, которой располагается в этом каталоге)
    /// </summary>
    private static string SubFolderName => typeof(PluginDbContext).Assembly.GetName().Name;

    /// <summary>
    /// Имя файла БД 
    /// </summary>
    private static string DbFileName => Assembly.GetExecutingAssembly().GetName().Name + ".sdf";

    /// <summary>
    /// Путь к каталогу хранилища данных плагина (внешний каталог), в котором создаем папку
    /// </summary>
    private static string RootFolderName => PluginContext.Integration.GetDataStorageDirectoryPath();
  }

  /// <summary>
  /// This registers the SQL Server Compact 4.0 provider. It is bound to the context through the
  /// DbConfigurationType attribute.
  /// </summary>
  internal class DBContextConfig : DbConfiguration
  {
    public DBContextConfig()
    {
      SetProviderServices("System.Data.SqlServerCe.4.0",
        SqlCeProviderServices.Instance);
    }
  }
}
