using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Transactions;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpreadsheetWebIO.Tests
{
    // A database made from the shipped schema and sample rows, and the calculation server stand-in
    // at the RemotingServers address of App.config.
    public class ServiceFixture : IDisposable
    {
        readonly ServiceHost host;

        public ServiceFixture()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            File.Delete(Path.Combine(directory, "SpreadsheetWebIO.db"));
            Execute(File.ReadAllText(Path.Combine(directory, "Schema.sql")) + File.ReadAllText(Path.Combine(directory, "SampleData.sql")));
            host = CalculationServer.Program.Start(ConfigurationManager.AppSettings["RemotingServers"]);
            // Mono's ServiceHost.Open leaves an ambient transaction on this thread, which database connections would join
            Transaction.Current = null;
        }

        public void Dispose()
        {
            host.Close();
        }

        public static object Execute(string sql)
        {
            using (SqliteConnection connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["Database"].ConnectionString))
            {
                connection.Open();
                return new SqliteCommand(sql, connection).ExecuteScalar();
            }
        }

        // changes an appSetting until the result is disposed (Mono keeps them in its client configuration)
        public static IDisposable Setting(string name, string value)
        {
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Configuration configuration = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            KeyValueConfigurationElement setting = configuration.AppSettings.Settings[name];
            string old = setting.Value;
            setting.Value = value;
            return new Restore(() => setting.Value = old);
        }

        class Restore : IDisposable
        {
            readonly Action action;
            public Restore(Action action) { this.action = action; }
            public void Dispose() { action(); }
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
}
