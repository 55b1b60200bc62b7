/*
 * Points an Entity Framework context's connection at another database, either by editing the
 * database name inside its current connection string or by replacing the whole string, and reports
 * the password it ends up with through a caller callback. Both methods lock on the context object,
 * so calls on the same context run one at a time, and both leave the connection open.
 */
using System;
using System.Data;
using System.Data.Common;

using Microsoft.EntityFrameworkCore;
namespace GalleLin.DataProvider.Extensions
{



    public static class ChangeDbExtention
    {

        public static void ChangeDb(this DbContext context, string DatabaseName, Func<string> GetPassword, Action<string> SetPassword)
        {
            lock (context)
            {
                var modified = false;
                var connectionstrBuilder = new DbConnectionStringBuilder();
                var connection = context.Database.GetDbConnection();

                connectionstrBuilder.ConnectionString = connection.ConnectionString;
                // Records whether the connection was open so it can be closed before its
                // connection string is replaced.
                var stateModified = connection.State == ConnectionState.Open;

                // The name is looked up under Initial Catalog first and under Database only when
                // that key is absent; a string with neither key keeps its database. Example:
                // Initial Catalog=Sales with DatabaseName "Sales" changes nothing, so an open
                // connection stays open.
                if (connectionstrBuilder.ContainsKey("Initial Catalog"))
                {
                    if (!DatabaseName.Equals(connectionstrBuilder["Initial Catalog"]) && !connectionstrBuilder["Initial Catalog"].Equals(DatabaseName))
                    {
                        connectionstrBuilder["Initial Catalog"] = DatabaseName;
                        modified = true;
                    }
                }
                else if (connectionstrBuilder.ContainsKey("Database"))
                {
                    if (!connectionstrBuilder["Database"].Equals(DatabaseName))
                    {
                        connectionstrBuilder["Database"] = DatabaseName;
                        modified = true;

                    }
                }

                // An explicit password in the string is handed out through SetPassword; otherwise,
                // when a user name key is present, GetPassword supplies one into the builder.
                if (connectionstrBuilder.ContainsKey("password"))
                    SetPassword(connectionstrBuilder["password"] as string);
                else if (connectionstrBuilder.ContainsKey("User Id") || connectionstrBuilder.ContainsKey("Username"))//login require username/password
                    connectionstrBuilder["password"] = GetPassword();



                if (modified)
                {
                    if (stateModified)
                        connection.Close();

                    connection.ConnectionString = connectionstrBuilder.ConnectionString;

                }

                if (connection.State != ConnectionState.Open)
                    connection.Open();
            }
        }

        /// <summary>
        /// Any open connection is closed first, because its string is replaced outright.
        /// SetPassword always gets a value: the string's password, or an empty string when there is
        /// none. SET LANGUAGE runs only when this call opened the connection and the provider name
        /// does not contain PostgreSQL.
        /// </summary>
        public static void ChangeDb(this DbContext context, String ConnectionString, Action<string> SetPassword)
        {
            lock (context)
            {
                var dbConn = context.Database.GetDbConnection();
                if (dbConn.State == ConnectionState.Open)
                    dbConn.Close();

                dbConn.ConnectionString = ConnectionString;

                //set passwword
                var builder = new DbConnectionStringBuilder();
                builder.ConnectionString = dbConn.ConnectionString;
                if (builder.ContainsKey("password"))
                    SetPassword(builder["password"] as string);
                else
                    SetPassword(string.Empty);

                if (dbConn.State != ConnectionState.Open)
                {
                    dbConn.Open();
                    if (!context.Database.ProviderName.Contains("PostgreSQL"))
                        context.Database.ExecuteSqlRaw("SET LANGUAGE us_english;");
                }
            }

        }
    }
}
