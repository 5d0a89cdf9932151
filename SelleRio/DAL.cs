/*
 * Runs stored procedures over one SqlConnection whose connection string comes from ReadReg with
 * Value set to ConnectionString. Callers set CommandText and add parameters, then call an Execute
 * method, which copies CommandText onto the command just before running it.
 */
using System.Data;
using System.Data.SqlClient;
using ValviNo;

namespace SelleRio
{
    class DAL
    {
        string strCommand;
        public string CommandText
        {
            get { return strCommand; } set { strCommand = value; }
        }
        SqlConnection con = new SqlConnection();
        SqlCommand cmd = new SqlCommand();
        ReadReg registry = new ReadReg();

        public DAL()
        {
            registry.Value = "ConnectionString";
            con.ConnectionString = registry.ReadRegValue();
            cmd.Connection = con;
            // StoredProcedure means CommandText must hold a procedure name, not SQL text.
            cmd.CommandType = CommandType.StoredProcedure;
        }
        public DataTable ExecuteDataTable()
        {
            SqlDataAdapter da = new SqlDataAdapter();

            cmd.CommandText = strCommand;
            da.SelectCommand = cmd;
            DataTable dt = new DataTable();

            // Fill opens a closed connection itself and closes it afterwards, so no Open call is
            // needed here.
            da.Fill(dt);

            return dt;
        }
        public object ExecuteScalar()
        {
            cmd.CommandText = strCommand;
            Open();
            try
            {
                return cmd.ExecuteScalar().ToString();
            }
            finally
            {
                con.Close();
            }
        }

        public void ExecuteNoResults()
        {
            cmd.CommandText = strCommand;
            Open();
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                Close();
            }

           

        }

        void Open()
        {
            con.Open();
        }
        void Close()
        {
            if (con.State != ConnectionState.Closed)
                con.Close();
        }

        public void AddParameter(string paramname, object paramvalue)
        {
            SqlParameter param = new SqlParameter(paramname, paramvalue);
            // Parameters pile up on the single command, so reusing one DAL would send earlier
            // parameters again.
            cmd.Parameters.Add(param);
        }
    }
}
