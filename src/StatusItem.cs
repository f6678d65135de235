/*
 * Maps one status type (ID, description and font flags) to a set of stored procedures for reading,
 * adding, updating and deleting it. Each call opens its own SqlConnection from the connection
 * string passed in, rather than keeping one on the object. Instance data are public fields, and
 * the ID can be set only through the three-argument constructor.
 */
namespace QuadeVan.GeneralTaskList {
	using System;
	using System.Data;
	using System.Data.SqlClient;

	public class StatusItem {
		#region Properties
		/// <summary>
		/// Because the field is readonly, Update always sends the ID given at construction. An
		/// object made with the parameterless constructor keeps 0.
		/// </summary>
		public readonly int StatusID = 0;
		public string Description = string.Empty;
		public string FontFlags = string.Empty;
		#endregion

		#region Constructors
		public StatusItem() { }

		public StatusItem(int StatusID, string Description, string FontFlags) {
			this.StatusID = StatusID;
			this.Description = Description;
			this.FontFlags = FontFlags;
		}
		#endregion

		#region Methods
		public void Update(string ConnectionString) {
			SqlCommand cmd = new SqlCommand("TaskList_UpdateStatusType", new SqlConnection(ConnectionString));
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add("@StatusID", SqlDbType.BigInt).Value = StatusID;
			// The parameter sizes (25 for the description, 500 for the font flags) are the lengths
			// declared to SQL Server for these values.
			cmd.Parameters.Add("@Description", SqlDbType.VarChar, 25).Value = Description;
			cmd.Parameters.Add("@StatusFontFlags", SqlDbType.VarChar, 500).Value = FontFlags;

			cmd.Connection.Open();
			try {
				cmd.ExecuteNonQuery();
			} finally {
				cmd.Connection.Close();
				cmd.Dispose();
			}
		}
		#endregion

		#region Static Procedures
		public static StatusItem GetStatusItem(int StatusID, string ConnectionString) {
			StatusItem rv = new StatusItem();

			SqlCommand cmd = new SqlCommand("TaskList_GetStatusTypeByID", new SqlConnection(ConnectionString));
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add("@StatusID", SqlDbType.BigInt).Value = StatusID;
			cmd.Connection.Open();

			// CloseConnection ties the connection's lifetime to the reader, so the sdr.Close calls
			// on both paths also close the connection.
			SqlDataReader sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);

			if (sdr.Read()) {
				// Only the first row is read, so if the procedure returns several rows, the others
				// are ignored.
				rv = new StatusItem(Convert.ToInt32(sdr["StatusID"]), Convert.ToString(sdr["Description"]), Convert.ToString(sdr["FontFlags"]));
			} else {
				sdr.Close();
				// A missing ID is reported by an exception, never by returning an empty
				// StatusItem.
				throw new Exception("Could not find a Status Type matching ID " + StatusID.ToString());
			}

			sdr.Close();
			cmd.Dispose();

			return rv;
		}

		public static int AddStatusItem(string Description, string FontFlags, string ConnectionString) {
			SqlCommand cmd = new SqlCommand("TaskList_AddStatusType", new SqlConnection(ConnectionString));
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add("@Description", SqlDbType.VarChar, 25).Value = Description;
			cmd.Parameters.Add("@StatusFontFlags", SqlDbType.VarChar, 500).Value = FontFlags;
			// This captures the stored procedure's RETURN value, not a result set, so the
			// procedure's result must be sent with RETURN.
			SqlParameter ReturnValue = cmd.Parameters.Add("@ReturnValue", SqlDbType.Int);
			ReturnValue.Direction = ParameterDirection.ReturnValue;

			cmd.Connection.Open();
			try {
				cmd.ExecuteNonQuery();
			} finally {
				cmd.Connection.Close();
				cmd.Dispose();
			}

			// The value is read after the finally block has closed the connection, which is fine
			// because output and return parameters are filled once execution completes.
			return Convert.ToInt32(ReturnValue.Value);
		}

		public static void DeleteStatusItem(int StatusID, string ConnectionString) {
			SqlCommand cmd = new SqlCommand("TaskList_DeleteStatusType", new SqlConnection(ConnectionString));
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add("@StatusID", SqlDbType.BigInt).Value = StatusID;

			cmd.Connection.Open();
			try {
				cmd.ExecuteNonQuery();
			} finally {
				cmd.Connection.Close();
				cmd.Dispose();
			}
		}
		#endregion
	}
}
