/*
 * The database layer and error types of the framework. DataObject opens a new SQLite connection
 * for each command and binds the values in order as @p0, @p1 and so on. It then either returns a
 * reader that owns that connection, or runs a statement and closes the connection. Applications,
 * Users and UserRoles are thin queries over it. Logger writes exceptions to standard error, and
 * pException adds the application id to its message.
 */
using System;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;
using Valnelin.SpreadsheetWEB.Framework.Entities;

namespace Valnelin.SpreadsheetWEB.Framework.Shared
{
    // The database is the SQLite file of the "Database" connection string (schema: App_Data/Schema.sql).
    public class DataObject : IDisposable
    {
        /// <summary>
        /// Only the connection of the latest command is kept here, and Dispose closes that one; a
        /// reader's connection closes with the reader.
        /// </summary>
        private SqliteConnection connection;

        // the reader closes its connection when it is closed
        protected IDataReader ExecuteReader(string sql, params object[] values)
        {
            return CreateCommand(sql, values).ExecuteReader(CommandBehavior.CloseConnection);
        }

        protected int ExecuteNonQuery(string sql, params object[] values)
        {
            using (SqliteCommand command = CreateCommand(sql, values))
            using (command.Connection)
            {
                return command.ExecuteNonQuery();
            }
        }

        private SqliteCommand CreateCommand(string sql, object[] values)
        {
            connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["Database"].ConnectionString);
            connection.Open();
            SqliteCommand command = new SqliteCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }

        public void Dispose()
        {
            if (connection != null)
                connection.Dispose();
        }
    }

    public class Applications : DataObject
    {
        const string ShortInfo = "SELECT intApplicationId, strApplicationName, bitStatus, bitDisableCache FROM Applications WHERE ";

        public ApplicationEntity GetApplicationShortInfoByApplicationKey(string applicationKey)
        {
            return ReadShortInfo(ShortInfo + "strApplicationKey = @p0", applicationKey);
        }

        public ApplicationEntity GetSingleApplicationShortInfo(string applicationId)
        {
            return ReadShortInfo(ShortInfo + "intApplicationId = @p0", applicationId);
        }

        private ApplicationEntity ReadShortInfo(string sql, string value)
        {
            using (IDataReader reader = ExecuteReader(sql, value))
            {
                // Only the first matching row is read, and no match gives null.
                if (!reader.Read())
                    return null;
                // Ids come back as text through ToString, and the bit columns go through
                // Convert.ToBoolean, so 0 and 1 become false and true.
                return new ApplicationEntity
                {
                    ApplicationId = reader["intApplicationId"].ToString(),
                    ApplicationName = reader["strApplicationName"].ToString(),
                    ApplicationStatus = Convert.ToBoolean(reader["bitStatus"]),
                    DisableCache = Convert.ToBoolean(reader["bitDisableCache"])
                };
            }
        }
    }

    public class Users : DataObject
    {
        /// <summary>
        /// The caller owns the returned reader and must close it to release its connection; the
        /// same holds for GetRoleRestrictions.
        /// </summary>
        public IDataReader GetSingleUserByUserNamePassword(string username, string password)
        {
            return ExecuteReader("SELECT intUserId, strUserName, intRoleId FROM Users WHERE strUserName = @p0 AND strPassword = @p1", username, password);
        }
    }

    public class UserRoles : DataObject
    {
        public enum Roles { ViewAllData }

        public IDataReader GetRoleRestrictions(int roleId)
        {
            return ExecuteReader("SELECT strLinkName FROM RoleRestrictions WHERE intRoleId = @p0", roleId);
        }
    }

    // the error log: standard error, which is the host's log; it never throws
    public static class Logger
    {
        public static void Log(pException exception)
        {
            try
            {
                Console.Error.WriteLine(DateTime.Now.ToString("s") + " " + exception);
            }
            catch
            { }
        }
    }

    public class pException : Exception
    {
        public pException(string message) : base(message)
        {
        }

        /// <summary>
        /// The message becomes, for example, "Timeout (AppID: 7)", and the cause is kept as
        /// InnerException.
        /// </summary>
        public pException(Exception innerException, string applicationId, string message)
            : base(message + " (AppID: " + applicationId + ")", innerException)
        {
        }
    }
}
