/*
 * Runs SQL text against a MySQL-protocol server through the single connection built in the
 * constructor and returns the rows as a DataTable, reporting database errors through the ref
 * parameters instead of throwing. Callers release that shared connection with CloseConnection.
 */
using System.Data;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace GenericDBManipulation
{
    public class DataFetcher
    {
        private readonly MySqlConnection objConnection;

        public DataFetcher(string strConString)
        {
            objConnection = new MySqlConnection(strConString);
        }

        // Returns the result as a table; a database error sets its number and text instead.
        // MariaDB has no EXEC, so "Exec name args" runs as "CALL name(args)".
        public DataTable ExecuteTable(string strSQL, ref int iErrorNo, ref string strErrDesc, int iTimeout)
        {
            DataTable objTable = new DataTable();
            // For example, "exec GetFunds 5, 'x'" becomes "CALL GetFunds(5, 'x')", and text not
            // starting with exec passes through unchanged.
            Match objExec = Regex.Match(strSQL, @"^\s*exec\s+(\w+)\s*(.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (objExec.Success)
            {
                strSQL = "CALL " + objExec.Groups[1].Value + "(" + objExec.Groups[2].Value + ")";
            }
            try
            {
                MySqlCommand objCommand = new MySqlCommand(strSQL, objConnection);
                // CommandTimeout is counted in seconds.
                objCommand.CommandTimeout = iTimeout;
                new MySqlDataAdapter(objCommand).Fill(objTable);
            }
            catch (MySqlException ex)
            {
                // Only MySqlException is caught here, so other exceptions reach the caller.
                iErrorNo = ex.Number;
                strErrDesc = ex.Message;
            }
            return objTable;
        }

        public void CloseConnection()
        {
            objConnection.Close();
        }
    }
}
