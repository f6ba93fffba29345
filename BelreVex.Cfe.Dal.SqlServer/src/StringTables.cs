// Stand-in for the hidden string tables of this assembly: the code hides its SQL texts and
// parameter names behind numbers, and they are not decoded here. Every lookup throws, so a job
// whose path needs one stops there.
using System;

namespace Invoicing
{
    internal static class StringTable
    {
        public static string Get(int id)
        {
            throw new NotSupportedException("Hidden string " + id + " is not decoded.");
        }

        public static string GetString(int id)
        {
            return Get(id);
        }
    }

    /// <summary>
    /// The SQL scripts that create and upgrade the database. They are not in these sources,
    /// so no resource is embedded and reading one fails.
    /// </summary>
    internal static class SqlScriptResources
    {
        public static readonly System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("Invoicing.SqlScriptResources", typeof(SqlScriptResources).Assembly);
    }
}

namespace SqlTextCatalog
{
    internal static class StringTable
    {
        public static string Get(int id)
        {
            return Invoicing.StringTable.Get(id);
        }

        public static string GetString(int id)
        {
            return Invoicing.StringTable.Get(id);
        }
    }
}
