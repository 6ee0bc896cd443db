/*
 * Extension methods that pull single rows from ADO.NET DataSets and DataTables: the first row of a
 * table, or the first row whose CASE_ID equals a given value.
 */
using System;
using System.Data;

namespace west
{



    public static class DataExtensionMethods
    {
        public static DataRow FirstRowOfTable(this DataSet ds, string tableName)
        {
            return ds.Tables[tableName].Rows[0];
        }

        public static DataRow FirstRow(this DataTable table)
        {
            return table.Rows[0];
        }
        public static DataRow SelectRowFromTable(this DataSet ds,
                      string tableName, string case_id)
        {
            // Quotes are doubled so the id stays a literal inside the filter expression; a null id
            // is treated as an empty one.
            string cmpr = string.Format("CASE_ID='{0}'", (case_id ?? string.Empty).Replace("'", "''"));
            
            DataRow[] rows = ds.Tables[tableName].Select(cmpr);
            if (rows.Length == 0)
            {
                throw new ArgumentException(
                string.Format("Case ID {0} not found in database.", case_id));
            }
            return rows[0];
        }
    }
}
