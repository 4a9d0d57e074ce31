// Stand-in for the product's core framework (Welririx.Core, .Core.Business, .Core.Data, .UI.Web.Events):
// only the members that the applets and components call. The database is SQLite in place of the
// product's database server.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace Welririx.Core
{
	/// <summary>
	/// Severity of a result; "no data found" is not an error.
	/// </summary>
	public enum ResultSeverity
	{
		Success,
		NoDataFound,
		Error
	}

	/// <summary>
	/// Outcome of an operation; a sum is an error if a part is, and keeps "no data found" and the messages.
	/// </summary>
	public class Result
	{
		private ResultSeverity m_rsSeverity = ResultSeverity.Success;
		private bool m_bIsNoDataFound;
		private readonly List<string> m_lsMessages = new List<string>();

		private Result()
		{
		}

		public Result(object p_objSource, long p_lCode, ResultSeverity p_rsSeverity, string p_sMessage)
		{
			m_rsSeverity = p_rsSeverity;
			m_bIsNoDataFound = p_rsSeverity == ResultSeverity.NoDataFound;
			m_lsMessages.Add(p_objSource.GetType().Name + " " + p_lCode + ": " + p_sMessage);
		}

		public static Result Success
		{
			get { return new Result(); }
		}

		public bool IsSuccess
		{
			get { return m_rsSeverity != ResultSeverity.Error; }
		}

		public bool IsNoDataFound
		{
			get { return m_bIsNoDataFound; }
		}

		public IList<string> Messages
		{
			get { return m_lsMessages; }
		}

		public static Result operator +(Result p_rLeft, Result p_rRight)
		{
			Result result = new Result();
			result.m_rsSeverity = (ResultSeverity)Math.Max((int)p_rLeft.m_rsSeverity, (int)p_rRight.m_rsSeverity);
			result.m_bIsNoDataFound = p_rLeft.m_bIsNoDataFound || p_rRight.m_bIsNoDataFound;
			result.m_lsMessages.AddRange(p_rLeft.m_lsMessages);
			result.m_lsMessages.AddRange(p_rRight.m_lsMessages);
			return result;
		}
	}

	public static class NullDefault
	{
		public const string StringDefault = "";
	}

	/// <summary>
	/// Casts of loosely typed values; null and DBNull give 0 and "".
	/// </summary>
	public static class Converter
	{
		public static int CastToInt(object p_objValue)
		{
			int p_iValue;
			return int.TryParse(CastToString(p_objValue), out p_iValue) ? p_iValue : 0;
		}

		public static string CastToString(object p_objValue)
		{
			return Convert.ToString(p_objValue is DBNull ? null : p_objValue, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

namespace Welririx.Core.Business
{
	public enum OrderByDirection
	{
		ASC,
		DESC
	}
}

namespace Welririx.Core.Data
{
	/// <summary>
	/// An open SQLite connection, from the connection string "Billing" of the config file; statements take
	/// their values as the parameters @p0, @p1, ...
	/// </summary>
	public class DataConnection : IDisposable
	{
		private static string m_sConnectionString;
		private readonly SqliteConnection m_scConnection;
		private SqliteTransaction m_stTransaction;

		public DataConnection()
		{
			m_scConnection = new SqliteConnection(ConnectionString);
			m_scConnection.Open();
		}

		public static string ConnectionString
		{
			get { return m_sConnectionString ?? ConfigurationManager.ConnectionStrings["Billing"].ConnectionString; }
			set { m_sConnectionString = value; }
		}

		/// <summary>
		/// Runs p_objWork in one transaction, committed when it ends without an exception.
		/// </summary>
		public static Result Run(object p_objSource, string p_sMethod, Action<DataConnection> p_objWork)
		{
			Result result = Result.Success;
			try
			{
				using(DataConnection p_dcConnection = new DataConnection())
				{
					p_dcConnection.m_stTransaction = p_dcConnection.m_scConnection.BeginTransaction();
					p_objWork(p_dcConnection);
					p_dcConnection.m_stTransaction.Commit();
				}
			}
			catch(Exception e)
			{
				result += new Result(p_objSource, 0, ResultSeverity.Error, e.Message + " in " + p_sMethod + "().");
			}
			return result;
		}

		public DataTable Query(string p_sSql, params object[] p_objValues)
		{
			DataTable p_dtRows = new DataTable();
			using(SqliteCommand p_scCommand = CreateCommand(p_sSql, p_objValues))
			using(IDataReader p_drReader = p_scCommand.ExecuteReader())
			{
				p_dtRows.Load(p_drReader);
			}
			return p_dtRows;
		}

		/// <summary>
		/// Executes a statement and answers the key of the last row inserted.
		/// </summary>
		public int Execute(string p_sSql, params object[] p_objValues)
		{
			using(SqliteCommand p_scCommand = CreateCommand(p_sSql, p_objValues))
			{
				p_scCommand.ExecuteNonQuery();
			}
			return Converter.CastToInt(CreateCommand("SELECT last_insert_rowid()").ExecuteScalar());
		}

		private SqliteCommand CreateCommand(string p_sSql, params object[] p_objValues)
		{
			SqliteCommand p_scCommand = new SqliteCommand(p_sSql, m_scConnection, m_stTransaction);
			for(int i = 0; i < p_objValues.Length; i++)
			{
				p_scCommand.Parameters.AddWithValue("@p" + i, p_objValues[i]);
			}
			return p_scCommand;
		}

		public void Dispose()
		{
			m_scConnection.Dispose();
		}
	}
}

namespace Welririx.UI.Web.Events
{
	public delegate Welririx.Core.Result EventDelegate(params object[] args);
}
