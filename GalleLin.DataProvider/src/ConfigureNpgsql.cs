/*
 * Sets two process-wide AppContext switches that turn on Npgsql's legacy timestamp handling and
 * its stored-procedure compatibility mode.
 */
using System;

namespace GalleLin.DataProvider
{
    public static class ConfigureNpgsql
    {
        public static void Configure()
        {
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);
        }
    }
}
