/*
 * Runs SQL Server stored procedures. Each public method except ExeProcDataReader opens its own
 * connection, builds the command in CreateCommand from a cached parameter list, runs it, and
 * copies output values back into the caller's array. ExeProcDataReader leaves its connection open
 * until the returned reader is closed, and it copies no outputs back. The XML methods turn a
 * result table into one element per row.
 */
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

namespace System.Database
{
	/// <summary>
	/// Data access over SQL Server stored procedures. Parameters are derived from the procedure;
	/// slot 0 of the array stands for @RETURN_VALUE and is ignored, slots 1..n are bound by
	/// position, and every output value is written back into its slot after the call.
	/// </summary>
	public class Database
	{
		/// <summary>
		/// Keyed by procedure name. A procedure's parameters are derived once per AppDomain, so a
		/// later change to its signature is not seen until the application restarts.
		/// </summary>
		private static readonly Hashtable paramCache = Hashtable.Synchronized(new Hashtable());

		private static string ConnectionString
		{
			get { return ConfigurationManager.ConnectionStrings["EduPlate"].ConnectionString; }
		}

		private static SqlCommand CreateCommand(SqlConnection conn, string procName, object[] myparams)
		{
			SqlCommand cmd = new SqlCommand(procName, conn);
			cmd.CommandType = CommandType.StoredProcedure;
			// Two requests may both miss and both derive; the later store replaces the earlier.
			SqlParameter[] derived = (SqlParameter[])paramCache[procName];
			if (derived == null)
			{
				SqlCommand dc = new SqlCommand(procName, conn);
				dc.CommandType = CommandType.StoredProcedure;
				SqlCommandBuilder.DeriveParameters(dc);
				derived = new SqlParameter[dc.Parameters.Count];
				dc.Parameters.CopyTo(derived, 0);
				// The derived parameters are detached from dc, because a SqlParameter can sit in
				// only one collection.
				dc.Parameters.Clear();
				paramCache[procName] = derived;
			}
			for (int i = 0; i < derived.Length; i++)
			{
				// Each command gets clones, so values set here never reach the cached array.
				SqlParameter p = (SqlParameter)((ICloneable)derived[i]).Clone();
				if (p.Direction != ParameterDirection.ReturnValue)
				{
					// Index i follows the derived order, in which the return value comes first.
					// Slots the caller leaves out, or passes as null, are sent as DBNull. Example:
					// Organization_Add passes { null, 0, ... }, so slot 1 is the id parameter.
					object v = (myparams != null && i < myparams.Length) ? myparams[i] : null;
					p.Value = v == null ? DBNull.Value : v;
				}
				cmd.Parameters.Add(p);
			}
			return cmd;
		}

		private static void WriteBack(SqlCommand cmd, object[] myparams)
		{
			if (myparams == null) return;
			// Starting at 1 skips the return-value slot, which is never copied back.
			for (int i = 1; i < cmd.Parameters.Count && i < myparams.Length; i++)
			{
				SqlParameter p = cmd.Parameters[i];
				if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.InputOutput)
					myparams[i] = p.Value;
			}
		}

		/// <summary>Runs the procedure on a connection of its own and writes the output values back.</summary>
		private static T Run<T>(string procName, object[] myparams, Func<SqlCommand, T> run)
		{
			using (SqlConnection conn = new SqlConnection(ConnectionString))
			{
				conn.Open();
				SqlCommand cmd = CreateCommand(conn, procName, myparams);
				// Output values are copied back only after the run delegate has executed the
				// command.
				T result = run(cmd);
				WriteBack(cmd, myparams);
				return result;
			}
		}

		public static DataTable ExeProcDataTable(string procName, object[] myparams)
		{
			return Run(procName, myparams, cmd =>
			{
				DataTable dt = new DataTable();
				new SqlDataAdapter(cmd).Fill(dt);
				return dt;
			});
		}

		public static int ExeProcNonQuery(string procName, object[] myparams)
		{
			return Run(procName, myparams, cmd => cmd.ExecuteNonQuery());
		}

		public static object ExeProcScalar(string procName, object[] myparams)
		{
			return Run(procName, myparams, cmd => cmd.ExecuteScalar());
		}

		public static SqlDataReader ExeProcDataReader(string procName, object[] myparams)
		{
			SqlConnection conn = new SqlConnection(ConnectionString);
			conn.Open();
			try
			{
				// Closing the returned reader also closes its connection, so the caller must close
				// or dispose it.
				return CreateCommand(conn, procName, myparams).ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				// If the command cannot be built or run, the connection is closed here, because no
				// reader will own it.
				conn.Close();
				throw;
			}
		}

		public static XmlDocument ExeProcXmlDocument(string procName, object[] myparams)
		{
			return ToXml(ExeProcDataTable(procName, myparams), "Goodo", "Record");
		}

		public static XmlDocument ExeProcXmlDocument(string procName, string rowName, object[] myparams)
		{
			// This overload names the root "Welsara" and lets the caller name the row element.
			return ToXml(ExeProcDataTable(procName, myparams), "Welsara", rowName);
		}

		public static object ExecuteScalar(string sql)
		{
			using (SqlConnection conn = new SqlConnection(ConnectionString))
			{
				conn.Open();
				// Runs plain SQL text, not a procedure, and returns the first column of the first
				// row.
				return new SqlCommand(sql, conn).ExecuteScalar();
			}
		}

		private static XmlDocument ToXml(DataTable dt, string rootName, string rowName)
		{
			XmlDocument xd = new XmlDocument();
			xd.AppendChild(xd.CreateElement(rootName));
			foreach (DataRow dr in dt.Rows)
			{
				XmlElement xe = xd.CreateElement(rowName);
				foreach (DataColumn dc in dt.Columns)
				{
					object v = dr[dc];
					// DBNull gives "", a bool gives "1" or "0", and other values go through
					// Convert.ToString.
					string s = v == DBNull.Value ? "" : (v is bool ? ((bool)v ? "1" : "0") : Convert.ToString(v));
					xe.SetAttribute(dc.ColumnName, s);
				}
				xd.DocumentElement.AppendChild(xe);
			}
			return xd;
		}
	}
}
