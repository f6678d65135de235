#region USING DIRECTIVES

using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

#endregion

namespace QuadeVan.GeneralTaskList {
	/// <summary>
	/// Data access for the task list. Every method runs one stored procedure on its own connection,
	/// and nearly all send the caller's Username and PasswordHash with the request. Methods that
	/// return a SqlDataReader hand over an open connection: the caller must close the reader, which
	/// closes the connection because of CommandBehavior.CloseConnection.
	/// </summary>
	public class TaskList {
		#region Private Fields

		private readonly string ConnectionString;

		#endregion
		#region Public Constructors

		public TaskList() {
			// Read once per instance from the appSettings key "ConnectionString". A missing key
			// gives null here, and the failure shows up only when a method opens its connection.
			this.ConnectionString = ConfigurationSettings.AppSettings["ConnectionString"];
		}

		#endregion

		#region Public Methods

		public string GetPasswordHash(string Password) {
			MD5CryptoServiceProvider MD5Agent = new MD5CryptoServiceProvider();
			byte[] ConvertedPassword = System.Text.Encoding.UTF8.GetBytes(Password);
			// Get an array of bytes for our user password
			byte[] hashedPassword = MD5Agent.ComputeHash(ConvertedPassword); // this one means: "Give me the hash on that data"
			string Result = String.Empty;
			for (int intLoop = 0; intLoop < hashedPassword.Length; intLoop++) {
				// X2 already zero-pads to two digits, so the ",2" width never adds padding.
				// Because the digits are uppercase, a hash written elsewhere in lowercase will not
				// match it string for string.
				Result = Result + String.Format("{0,2:X2}", hashedPassword[intLoop]);
			}
			return Result;
		}

		//Check and see if they are valid Username and Password
		public int LogUserIn(string Username, string PasswordHash) {
			// Returns the first column of the first row as the user ID, or 0 when no row comes
			// back or reading fails. Only reading sits inside the try, so errors from opening the
			// connection or executing the procedure reach the caller.
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchUsers = new SqlCommand("TaskList_LogUserIn", conn);

			cmdFetchUsers.CommandType = CommandType.StoredProcedure;
			// Now we open up the Connection

			cmdFetchUsers.Connection.Open();

			// The name is lowercased before lookup, so "ABC" and "abc" log in as the same user. A
			// string longer than a parameter's Size is truncated to that size when sent, so only
			// the first 20 characters of a name reach the procedure.
			cmdFetchUsers.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = Username.ToLower();
			cmdFetchUsers.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = PasswordHash;

			SqlDataReader reader;
			reader = cmdFetchUsers.ExecuteReader();

			try {
				while (reader.Read()) {
					// A NULL in the first column becomes an empty string, which Convert.ToInt32
					// rejects with FormatException. The catch turns that into 0, the same result
					// as a failed login. The loop runs at most once because its body returns.
					return Convert.ToInt32(reader[0].ToString());
				}
				return 0;
			}
			catch {
				return 0;
			}
			finally {
				conn.Close();
			}
		}

		/// <summary>
		/// Identifies the user by name alone, with no hash. Otherwise it follows LogUserIn: the
		/// first column of the first row, or 0.
		/// </summary>
		public int LogUserInFromCookie(string Username) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchUsers = new SqlCommand("TaskList_LogUserInFromCookie", conn);

			cmdFetchUsers.CommandType = CommandType.StoredProcedure;

			cmdFetchUsers.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = Username.ToLower();

			cmdFetchUsers.Connection.Open();
			SqlDataReader reader;

			reader = cmdFetchUsers.ExecuteReader();

			try {
				while (reader.Read()) {
					return Convert.ToInt32(reader[0].ToString());
				}
				return 0;
			}
			catch {
				return 0;
			}
			finally {
				conn.Close();
			}
		}

		#region Methods for Task List

		/// <summary>
		/// From here on, Username is sent as it is held in UserInformation. Only LogUserIn,
		/// LogUserInFromCookie and AddUser lowercase it.
		/// </summary>
		public void CreateTaskList(UserInformation ui, string Name) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdCreateTaskList = new SqlCommand("TaskList_CreateTaskList", conn);
			cmdCreateTaskList.CommandType = CommandType.StoredProcedure;
			cmdCreateTaskList.Connection.Open();

			cmdCreateTaskList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = ui.Username;
			cmdCreateTaskList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = ui.PasswordHash;
			cmdCreateTaskList.Parameters.Add("@TaskListName", SqlDbType.VarChar, 255).Value = Name;

			cmdCreateTaskList.ExecuteNonQuery();
			cmdCreateTaskList.Connection.Close();
			cmdCreateTaskList.Dispose();
			conn.Dispose();
		}

		public void RenameTaskList(UserInformation CurrentUser, int TaskListID, string NewName) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdRenameTaskList = new SqlCommand("TaskList_RenameTaskList", conn);
			cmdRenameTaskList.CommandType = CommandType.StoredProcedure;
			cmdRenameTaskList.Connection.Open();

			cmdRenameTaskList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdRenameTaskList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdRenameTaskList.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;
			cmdRenameTaskList.Parameters.Add("@NewName", SqlDbType.VarChar, 255).Value = NewName;

			cmdRenameTaskList.ExecuteNonQuery();
			cmdRenameTaskList.Connection.Close();
			cmdRenameTaskList.Dispose();
			conn.Dispose();
		}

		public void DeleteTaskList(UserInformation ui, int TaskListID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdDeleteTaskList = new SqlCommand("TaskList_DeleteTaskList", conn);
			cmdDeleteTaskList.CommandType = CommandType.StoredProcedure;
			cmdDeleteTaskList.Connection.Open();

			cmdDeleteTaskList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = ui.Username;
			cmdDeleteTaskList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = ui.PasswordHash;
			cmdDeleteTaskList.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;

			cmdDeleteTaskList.ExecuteNonQuery();
			cmdDeleteTaskList.Connection.Close();
			cmdDeleteTaskList.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// The reader stays open after return and owns the connection. Closing it releases the
		/// connection.
		/// </summary>
		public SqlDataReader GetUserTaskLists(UserInformation ui, int UserToLookUpID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchTasks = new SqlCommand("TaskList_GetUserTaskLists", conn);
			cmdFetchTasks.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchTasks.Connection.Open();

			cmdFetchTasks.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = ui.Username;
			cmdFetchTasks.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = ui.PasswordHash;
			cmdFetchTasks.Parameters.Add("@UserToLookUpID", SqlDbType.BigInt).Value = UserToLookUpID;

			// Here we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchTasks.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		#endregion

		#region Methods for User

		/// <summary>
		/// Both the acting user's name and the new user's name are lowercased, so accounts are
		/// created in the same form LogUserIn looks them up.
		/// </summary>
		public void AddUser(UserInformation CurrentUser, UserInformation NewUser) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdAddUser = new SqlCommand("TaskList_AddUser", conn);
			cmdAddUser.CommandType = CommandType.StoredProcedure;
			cmdAddUser.Connection.Open();

			cmdAddUser.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username.ToLower();
			cmdAddUser.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdAddUser.Parameters.Add("@NewUserName", SqlDbType.VarChar, 20).Value = NewUser.Username.ToLower();
			cmdAddUser.Parameters.Add("@NewPasswordHash", SqlDbType.VarChar, 50).Value = NewUser.PasswordHash;
			cmdAddUser.Parameters.Add("@IsManager", SqlDbType.Bit).Value = NewUser.IsManager;
			cmdAddUser.Parameters.Add("@IsAdministrator", SqlDbType.Bit).Value = NewUser.IsAdministrator;

			cmdAddUser.ExecuteNonQuery();
			cmdAddUser.Connection.Close();
			cmdAddUser.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// Both the old and new name and hash are sent, but the role flags come only from NewUser.
		/// Names are not lowercased here.
		/// </summary>
		public void ModifyUser(UserInformation CurrentUser, UserInformation OldUser, UserInformation NewUser) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdModifyUser = new SqlCommand("TaskList_ModifyUser", conn);
			cmdModifyUser.CommandType = CommandType.StoredProcedure;
			cmdModifyUser.Connection.Open();

			cmdModifyUser.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdModifyUser.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdModifyUser.Parameters.Add("@OldUserName", SqlDbType.VarChar, 20).Value = OldUser.Username;
			cmdModifyUser.Parameters.Add("@NewUserName", SqlDbType.VarChar, 20).Value = NewUser.Username;
			cmdModifyUser.Parameters.Add("@OldPasswordHash", SqlDbType.VarChar, 50).Value = OldUser.PasswordHash;
			cmdModifyUser.Parameters.Add("@NewPasswordHash", SqlDbType.VarChar, 50).Value = NewUser.PasswordHash;
			cmdModifyUser.Parameters.Add("@IsManager", SqlDbType.Bit).Value = NewUser.IsManager;
			cmdModifyUser.Parameters.Add("@IsAdministrator", SqlDbType.Bit).Value = NewUser.IsAdministrator;

			cmdModifyUser.ExecuteNonQuery();
			cmdModifyUser.Connection.Close();
			cmdModifyUser.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// Only UserToDelete.UserID is sent; the other fields of that object are ignored.
		/// </summary>
		public void DeleteUser(UserInformation CurrentUser, UserInformation UserToDelete) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdDeleteUser = new SqlCommand("TaskList_DeleteUser", conn);
			cmdDeleteUser.CommandType = CommandType.StoredProcedure;
			cmdDeleteUser.Connection.Open();

			cmdDeleteUser.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdDeleteUser.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdDeleteUser.Parameters.Add("@UserIDToDelete", SqlDbType.BigInt).Value = UserToDelete.UserID;

			cmdDeleteUser.ExecuteNonQuery();
			cmdDeleteUser.Connection.Close();
			cmdDeleteUser.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// Sends only the acting username, with no PasswordHash. With no row, the returned object
		/// keeps its defaults; with several rows, the last one wins. A NULL in any converted column
		/// throws InvalidCastException from Convert. Closing the reader also closes the connection.
		/// </summary>
		public UserInformation GetUserItem(UserInformation CurrentUser, int UserID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchTask = new SqlCommand("TaskList_GetUserInformation", conn);
			UserInformation ui = new UserInformation();

			cmdFetchTask.CommandType = CommandType.StoredProcedure;
			cmdFetchTask.Connection.Open();
			cmdFetchTask.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchTask.Parameters.Add("@UserID", SqlDbType.BigInt).Value = UserID;

			SqlDataReader reader = cmdFetchTask.ExecuteReader(CommandBehavior.CloseConnection);
			while (reader.Read()) {
				ui.Username = reader["Username"].ToString();
				ui.PasswordHash = reader["PasswordHash"].ToString();
				ui.UserID = Convert.ToInt32(reader["UserID"]);
				ui.IsManager = Convert.ToBoolean(reader["IsManager"]);
				ui.IsAdministrator = Convert.ToBoolean(reader["IsAdministrator"]);
				ui.ShouldNotify = Convert.ToBoolean(reader["ShouldNotify"]);
				ui.NotifyPeriod = Convert.ToInt32(reader["NotifyPeriod"]);
			}
			reader.Close();
			return ui;
		}

		public void AddUserToTaskList(UserInformation CurrentUser, UserInformation UserToModify, int TaskListID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdAddUserToTaskList = new SqlCommand("TaskList_AddUserToTaskList", conn);
			cmdAddUserToTaskList.CommandType = CommandType.StoredProcedure;
			cmdAddUserToTaskList.Connection.Open();

			cmdAddUserToTaskList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdAddUserToTaskList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			// The user ID goes out as VarChar, not BigInt like the other IDs, so the int is sent
			// as its decimal text, for example 42 as "42".
			cmdAddUserToTaskList.Parameters.Add("@UserID", SqlDbType.VarChar, 20).Value = UserToModify.UserID;
			cmdAddUserToTaskList.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;

			cmdAddUserToTaskList.ExecuteNonQuery();
			cmdAddUserToTaskList.Connection.Close();
			cmdAddUserToTaskList.Dispose();
			conn.Dispose();
		}

		public void RemoveUserFromTaskList(UserInformation CurrentUser, UserInformation UserToModify, int TaskListID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdRemoveUserFromTaskList = new SqlCommand("TaskList_RemoveUserFromTaskList", conn);
			cmdRemoveUserFromTaskList.CommandType = CommandType.StoredProcedure;
			cmdRemoveUserFromTaskList.Connection.Open();

			cmdRemoveUserFromTaskList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdRemoveUserFromTaskList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdRemoveUserFromTaskList.Parameters.Add("@UserID", SqlDbType.VarChar, 20).Value = UserToModify.UserID;
			cmdRemoveUserFromTaskList.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;

			cmdRemoveUserFromTaskList.ExecuteNonQuery();
			cmdRemoveUserFromTaskList.Connection.Close();
			cmdRemoveUserFromTaskList.Dispose();
			conn.Dispose();
		}

		#endregion

		#region Methods for Tasks

		/// <summary>
		/// A new item gets the current local time as both its creation and modification time.
		/// </summary>
		public void Add(UserInformation ui, TaskListItem ti) {
			Add(ui, ti, DateTime.Now);
		}

		/// <summary>
		/// CreatedDate is a parameter so Modify can keep an item's original creation time;
		/// ModifiedDate is always the current time. The body is cut to 5000 characters when sent,
		/// and the change notes Modify appends count toward that limit.
		/// </summary>
		private void Add(UserInformation ui, TaskListItem ti, DateTime CreatedDate) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdAddTask = new SqlCommand("TaskList_Add", conn);
			cmdAddTask.CommandType = CommandType.StoredProcedure;
			cmdAddTask.Connection.Open();

			cmdAddTask.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = ui.Username;
			cmdAddTask.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = ui.PasswordHash;
			// TaskListID is sent as VarChar text here and in Delete, but as BigInt in the other
			// methods.
			cmdAddTask.Parameters.Add("@TaskListID", SqlDbType.VarChar, 50).Value = ti.TaskListID;
			cmdAddTask.Parameters.Add("@Subject", SqlDbType.VarChar, 255).Value = ti.Subject;
			cmdAddTask.Parameters.Add("@Body", SqlDbType.VarChar, 5000).Value = ti.Body;
			cmdAddTask.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = CreatedDate;
			cmdAddTask.Parameters.Add("@ModifiedDate", SqlDbType.DateTime).Value = DateTime.Now;
			cmdAddTask.Parameters.Add("@Status", SqlDbType.Int).Value = ti.StatusValue;
			cmdAddTask.Parameters.Add("@CategoryID", SqlDbType.BigInt).Value = ti.CategoryID;

			cmdAddTask.ExecuteNonQuery();
			cmdAddTask.Connection.Close();
			cmdAddTask.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// Returns a detached DataSet, so unlike the reader methods the caller has nothing to
		/// close. Fill leaves an already open connection open, and disposing conn closes it. Result
		/// sets land in tables named "Table", "Table1" and so on.
		/// </summary>
		public DataSet GetTaskList(UserInformation ui, int TaskListID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchTasks = new SqlCommand("TaskList_GetTaskList", conn);
			cmdFetchTasks.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchTasks.Connection.Open();

			cmdFetchTasks.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = ui.Username;
			cmdFetchTasks.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = ui.PasswordHash;
			cmdFetchTasks.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;

			// New way where we take the returned set and dump it into an ADO.NET dataset
			SqlDataAdapter reader = new SqlDataAdapter(cmdFetchTasks);
			DataSet TaskListDataSet = new DataSet("TaskList");

			reader.Fill(TaskListDataSet);
			cmdFetchTasks.Dispose();
			conn.Dispose();
			reader.Dispose();
			return TaskListDataSet;
		}

		public void Delete(UserInformation ui, int TaskListID, int TaskListItemID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdDeleteTask = new SqlCommand("TaskList_Delete", conn);
			cmdDeleteTask.CommandType = CommandType.StoredProcedure;
			cmdDeleteTask.Connection.Open();

			cmdDeleteTask.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = ui.Username;
			cmdDeleteTask.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = ui.PasswordHash;
			cmdDeleteTask.Parameters.Add("@TaskListID", SqlDbType.VarChar, 50).Value = TaskListID;
			cmdDeleteTask.Parameters.Add("@ID", SqlDbType.BigInt).Value = TaskListItemID;

			cmdDeleteTask.ExecuteNonQuery();
			cmdDeleteTask.Connection.Close();
			cmdDeleteTask.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// Modify writes the edited item as a new row and then deletes the old one, rather than
		/// updating in place. Because Add runs first, a failing Add leaves the old item untouched,
		/// while a failing Delete leaves both rows.
		/// </summary>
		public void Modify(UserInformation ui, TaskListItem ti, int TaskListID) {
			// The stored item is read first so each change note compares against saved values. If
			// no row matches, every field of OldTaskListItem is zero or empty, so any nonzero
			// category, status or list ID in ti counts as a change.
			TaskListItem OldTaskListItem = GetTaskListItem(ui, ti.ID, TaskListID);

			// Notes are appended in this order: category, status, task list. Each helper extends
			// ti.Body and returns the same object.
			if (OldTaskListItem.CategoryID != ti.CategoryID) ti = AppendCategoryChangedText(ui, ti, OldTaskListItem);
			// Status is compared by value, but the note prints ti.StatusName as given. Callers
			// must set StatusName to match the new StatusValue, or the note names the wrong
			// status.
			if (OldTaskListItem.StatusValue != ti.StatusValue) ti = AppendStatusChangedText(ui, ti, OldTaskListItem);
			// The new row goes to ti.TaskListID while Delete uses the TaskListID argument. So
			// moving an item inserts it into the new list and removes it from the old one.
			if (OldTaskListItem.TaskListID != ti.TaskListID) ti = AppendTaskListChangedText(ui, ti, OldTaskListItem);

			//Put in the modified one
			Add(ui, ti, ti.CreatedDate);
			//Delete the old task only once the modified one is stored
			Delete(ui, TaskListID, ti.ID);
		}

		#endregion

		#region UI methods

		/// <summary>
		/// Parameters may be added before or after Open, because they are sent only when
		/// ExecuteReader runs. The caller must close the returned reader.
		/// </summary>
		public SqlDataReader GetUserList(UserInformation CurrentUser) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchUsers = new SqlCommand("TaskList_GetUserList", conn);
			cmdFetchUsers.CommandType = CommandType.StoredProcedure;
			cmdFetchUsers.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchUsers.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Now we open up the Connection
			cmdFetchUsers.Connection.Open();

			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchUsers.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		public SqlDataReader GetTaskListList(UserInformation CurrentUser) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchUsers = new SqlCommand("TaskList_GetTaskListList", conn);
			cmdFetchUsers.CommandType = CommandType.StoredProcedure;
			cmdFetchUsers.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchUsers.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Now we open up the Connection
			cmdFetchUsers.Connection.Open();

			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchUsers.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		public SqlDataReader GetUsersAssignedToTaskList(UserInformation CurrentUser, int TaskListID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchUsers = new SqlCommand("TaskList_GetUsersAssignedToTaskList", conn);
			cmdFetchUsers.CommandType = CommandType.StoredProcedure;
			cmdFetchUsers.Connection.Open();

			cmdFetchUsers.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchUsers.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdFetchUsers.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;

			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchUsers.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		public SqlDataReader GetTaskListProperties(UserInformation CurrentUser, int TaskListID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchTaskListProperties = new SqlCommand("TaskList_GetTaskListProperties", conn);
			cmdFetchTaskListProperties.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchTaskListProperties.Connection.Open();

			cmdFetchTaskListProperties.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchTaskListProperties.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdFetchTaskListProperties.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;
			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchTaskListProperties.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		public SqlDataReader GetUserProperties(UserInformation CurrentUser, int UserID) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchUserProperties = new SqlCommand("TaskList_GetUserProperties", conn);
			cmdFetchUserProperties.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchUserProperties.Connection.Open();

			cmdFetchUserProperties.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchUserProperties.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdFetchUserProperties.Parameters.Add("@UserID", SqlDbType.BigInt).Value = UserID;
			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchUserProperties.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		/// <summary>
		/// With no matching row the result is a blank TaskListItem with ID 0. The date casts throw
		/// InvalidCastException if either date column is NULL.
		/// </summary>
		public TaskListItem GetTaskListItem(UserInformation CurrentUser, int TaskID, int TaskListID) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdFetchTask = new SqlCommand("TaskList_GetTaskListItem", conn);
			cmdFetchTask.CommandType = CommandType.StoredProcedure;

			// now we open up the Connection
			cmdFetchTask.Connection.Open();

			cmdFetchTask.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchTask.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdFetchTask.Parameters.Add("@TaskID", SqlDbType.BigInt).Value = TaskID;
			cmdFetchTask.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;

			// Here we take the return of the query and put it in an object called a data reader
			SqlDataReader reader = cmdFetchTask.ExecuteReader(CommandBehavior.CloseConnection);
			TaskListItem myTaskListItem = new TaskListItem();

			while (reader.Read()) {
				myTaskListItem.ID = Convert.ToInt32(reader["TaskID"]);
				myTaskListItem.Body = reader["TaskBody"].ToString();
				myTaskListItem.Subject = reader["TaskSubject"].ToString();
				myTaskListItem.ModifiedDate = (DateTime)reader["ModifiedOn"];
				myTaskListItem.CreatedDate = (DateTime)reader["CreatedOn"];
				myTaskListItem.OwnerUserID = Convert.ToInt32(reader["UserID"]);
				myTaskListItem.CreatedBy = reader["Username"].ToString();
				myTaskListItem.StatusValue = Convert.ToInt32(reader["TaskStatusValue"]);
				myTaskListItem.StatusName = reader["TaskStatusName"].ToString();
				myTaskListItem.TaskListID = Convert.ToInt32(reader["TaskListID"]);
				myTaskListItem.CategoryID = Convert.ToInt32(reader["CategoryID"]);
			}
			reader.Close();
			// Debug.WriteLine is compiled only into DEBUG builds, so release builds skip this
			// trace.
			Debug.WriteLine(DateTime.Now.ToString() + " >> Retrieved StatusName of " + myTaskListItem.StatusName);
			return myTaskListItem;
		}

		public SqlDataReader GetStatusList(UserInformation CurrentUser) {
			SqlConnection conn = new SqlConnection(ConnectionString);
			SqlCommand cmdFetchStatusList = new SqlCommand("TaskList_GetStatusList", conn);
			cmdFetchStatusList.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchStatusList.Connection.Open();

			cmdFetchStatusList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchStatusList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchStatusList.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		public SqlDataReader GetCategoryList(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdFetchCategoryList = new SqlCommand("TaskList_GetCategoryList", conn);
			cmdFetchCategoryList.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchCategoryList.Connection.Open();

			cmdFetchCategoryList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchCategoryList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchCategoryList.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		#endregion

		#region Methods for Status Preferences

		public void ClearStatusShowPreferences(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdAddStatus = new SqlCommand("TaskList_ClearStatusShowPreferences", conn);
			cmdAddStatus.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdAddStatus.Connection.Open();

			cmdAddStatus.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdAddStatus.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			cmdAddStatus.ExecuteNonQuery();
			cmdAddStatus.Connection.Close();
			cmdAddStatus.Dispose();
			conn.Dispose();
		}

		public void AddStatusShowPreference(UserInformation CurrentUser, int StatusID) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdAddStatus = new SqlCommand("TaskList_AddStatusShowPreference", conn);
			cmdAddStatus.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdAddStatus.Connection.Open();

			cmdAddStatus.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdAddStatus.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdAddStatus.Parameters.Add("@StatusID", SqlDbType.BigInt).Value = StatusID;

			cmdAddStatus.ExecuteNonQuery();
			cmdAddStatus.Connection.Close();
			cmdAddStatus.Dispose();
			conn.Dispose();
		}

		public void UpdateSortOrderPreferences(UserInformation CurrentUser, int StatusID, int SortOrder) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdUpdateSortOrderPreferences = new SqlCommand("TaskList_UpdateSortOrderPreferences", conn);
			cmdUpdateSortOrderPreferences.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdUpdateSortOrderPreferences.Connection.Open();

			cmdUpdateSortOrderPreferences.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdUpdateSortOrderPreferences.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdUpdateSortOrderPreferences.Parameters.Add("@StatusID", SqlDbType.BigInt).Value = StatusID;
			cmdUpdateSortOrderPreferences.Parameters.Add("@SortOrder", SqlDbType.Int).Value = SortOrder;

			cmdUpdateSortOrderPreferences.ExecuteNonQuery();
			cmdUpdateSortOrderPreferences.Connection.Close();
			cmdUpdateSortOrderPreferences.Dispose();
			conn.Dispose();
		}

		public SqlDataReader GetUserStatusShowPreferences(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdFetchStatusList = new SqlCommand("TaskList_GetUserStatusShowPreferences", conn);
			cmdFetchStatusList.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchStatusList.Connection.Open();

			cmdFetchStatusList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchStatusList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchStatusList.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		public SqlDataReader GetUserSortOrderPreferences(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdFetchOrderList = new SqlCommand("TaskList_GetUserSortOrderPreferences", conn);
			cmdFetchOrderList.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchOrderList.Connection.Open();

			cmdFetchOrderList.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdFetchOrderList.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Here is where we take the return of the query and put it in an object called a data reader, which can be easily bound to our data grid
			SqlDataReader reader = cmdFetchOrderList.ExecuteReader(CommandBehavior.CloseConnection);
			//return to whoever called us.  They now have a datareader to iterate through.
			return reader;
		}

		#endregion

		#region Methods for general options

		/// <summary>
		/// The enum is stored by its member name, so renaming a member changes what is written and
		/// breaks the "LastTaskList" comparison in GetStartupViewOption.
		/// </summary>
		public void ChangeStartupViewOption(UserInformation CurrentUser, StartupViewOptionEnum ViewOption) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdChangeStartupViewOption = new SqlCommand("TaskList_ChangeStartupViewOption", conn);
			cmdChangeStartupViewOption.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdChangeStartupViewOption.Connection.Open();

			cmdChangeStartupViewOption.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdChangeStartupViewOption.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdChangeStartupViewOption.Parameters.Add("@StartupViewOption", SqlDbType.VarChar, 20).Value = ViewOption.ToString();

			cmdChangeStartupViewOption.ExecuteNonQuery();
			cmdChangeStartupViewOption.Connection.Close();
			cmdChangeStartupViewOption.Dispose();
			conn.Dispose();
		}

		public void ChangeStartupTaskListID(UserInformation CurrentUser, int TaskListID) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdChangeStartupTaskListID = new SqlCommand("TaskList_ChangeStartupTaskListID", conn);
			cmdChangeStartupTaskListID.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdChangeStartupTaskListID.Connection.Open();

			cmdChangeStartupTaskListID.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdChangeStartupTaskListID.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdChangeStartupTaskListID.Parameters.Add("@TaskListID", SqlDbType.BigInt).Value = TaskListID;

			cmdChangeStartupTaskListID.ExecuteNonQuery();
			cmdChangeStartupTaskListID.Connection.Close();
			cmdChangeStartupTaskListID.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// Returns 0 when the user has no stored row. A NULL TaskListID throws from
		/// Convert.ToInt32.
		/// </summary>
		public int GetStartupTaskListID(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdGetStatupTaskListID = new SqlCommand("TaskList_GetStartupTaskListID", conn);
			cmdGetStatupTaskListID.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdGetStatupTaskListID.Connection.Open();

			cmdGetStatupTaskListID.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdGetStatupTaskListID.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Here is where we take the return of the query and put it in an object called a data reader
			SqlDataReader reader = cmdGetStatupTaskListID.ExecuteReader(CommandBehavior.CloseConnection);
			try {
				while (reader.Read()) {
					return Convert.ToInt32(reader["TaskListID"]);
				}
				return 0;
			}
			finally {
				reader.Close();
			}
		}

		/// <summary>
		/// No row means LastTaskList. Any other stored value, including NULL, means
		/// SpecificTaskList; only an exact, case-sensitive "LastTaskList" maps back.
		/// </summary>
		public StartupViewOptionEnum GetStartupViewOption(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdGetStartupViewOption = new SqlCommand("TaskList_GetStartupViewOption", conn);
			cmdGetStartupViewOption.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdGetStartupViewOption.Connection.Open();

			cmdGetStartupViewOption.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdGetStartupViewOption.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Here is where we take the return of the query and put it in an object called a data reader
			SqlDataReader reader = cmdGetStartupViewOption.ExecuteReader(CommandBehavior.CloseConnection);
			try {
				while (reader.Read()) {
					if (reader["StartupViewOption"].ToString() == "LastTaskList") return StartupViewOptionEnum.LastTaskList;
					return StartupViewOptionEnum.SpecificTaskList;
				}
				// Default to last task list
				return StartupViewOptionEnum.LastTaskList;
			}
			finally {
				reader.Close();
			}
		}

		/// <summary>
		/// Returns the stored text without parsing it. "25" comes back only when there is no row; a
		/// NULL value comes back as an empty string.
		/// </summary>
		public string GetNumberOfItemsToDisplayPerPage(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmd = new SqlCommand("TaskList_GetNumberOfItemsToDisplayPerPage", conn);
			cmd.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmd.Connection.Open();

			cmd.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmd.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;

			// Here is where we take the return of the query and put it in an object called a data reader
			SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

			// Default to 25 items per page.
			try {
				while (reader.Read()) {
					return reader["NumberOfItems"].ToString();
				}
				return "25";
			}
			finally {
				reader.Close();
			}
		}

		/// <summary>
		/// The count is stored as text of up to 20 characters, and nothing here checks that it is a
		/// number.
		/// </summary>
		public void SetNumberOfItemsToDisplayPerPage(UserInformation CurrentUser, string NumberOfItems) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmd = new SqlCommand("TaskList_SetNumberOfItemsToDisplayPerPage", conn);
			cmd.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmd.Connection.Open();

			cmd.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmd.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmd.Parameters.Add("@NumberOfItems", SqlDbType.VarChar, 20).Value = NumberOfItems;

			cmd.ExecuteNonQuery();
			cmd.Connection.Close();
			cmd.Dispose();
			conn.Dispose();
		}

		/// <summary>
		/// No parameters are sent, so the result does not depend on CurrentUser. The caller must
		/// close the returned reader to free the connection.
		/// </summary>
		public SqlDataReader GetNotificationEmail(UserInformation CurrentUser) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdFetchNotification = new SqlCommand("TaskList_GetNotificationEmail", conn);
			cmdFetchNotification.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdFetchNotification.Connection.Open();

			SqlDataReader reader = cmdFetchNotification.ExecuteReader(CommandBehavior.CloseConnection);
			return reader;
		}

		public void UpdateNotificationEmail(UserInformation CurrentUser, string NotificationEmail) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdUpdateNotificationEmail = new SqlCommand("TaskList_UpdateNotificationEmail", conn);
			cmdUpdateNotificationEmail.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdUpdateNotificationEmail.Connection.Open();

			cmdUpdateNotificationEmail.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdUpdateNotificationEmail.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdUpdateNotificationEmail.Parameters.Add("@NotificationEmail", SqlDbType.VarChar, 5000).Value = NotificationEmail;

			cmdUpdateNotificationEmail.ExecuteNonQuery();
			cmdUpdateNotificationEmail.Connection.Close();
		}

		public void UpdateUserNotification(UserInformation CurrentUser, bool ShouldNotify, int NotifyPeriod) {
			//declare our connection
			SqlConnection conn = new SqlConnection(ConnectionString);

			// Declare our Command, essentially just a query with our connection object
			SqlCommand cmdUpdateUserNotification = new SqlCommand("TaskList_UpdateUserNotification", conn);
			cmdUpdateUserNotification.CommandType = CommandType.StoredProcedure;

			// Now we open up the Connection
			cmdUpdateUserNotification.Connection.Open();

			cmdUpdateUserNotification.Parameters.Add("@Username", SqlDbType.VarChar, 20).Value = CurrentUser.Username;
			cmdUpdateUserNotification.Parameters.Add("@PasswordHash", SqlDbType.VarChar, 50).Value = CurrentUser.PasswordHash;
			cmdUpdateUserNotification.Parameters.Add("@ShouldNotify", SqlDbType.Bit).Value = ShouldNotify;
			cmdUpdateUserNotification.Parameters.Add("@NotifyPeriod", SqlDbType.BigInt).Value = NotifyPeriod;

			cmdUpdateUserNotification.ExecuteNonQuery();
			cmdUpdateUserNotification.Connection.Close();
		}

		#region Private methods

		/// <summary>
		/// Scans the whole category list for the old and new descriptions. An ID not found in the
		/// list leaves that name empty in the note. Closing the reader also closes the connection
		/// that GetCategoryList opened.
		/// </summary>
		private TaskListItem AppendCategoryChangedText(UserInformation CurrentUser, TaskListItem NewItem, TaskListItem OldItem) {
			string Old = string.Empty;
			string New = string.Empty;
			SqlDataReader reader = GetCategoryList(CurrentUser);
			while (reader.Read()) {
				if (Convert.ToInt32(reader["CategoryID"]) == OldItem.CategoryID) Old = Convert.ToString(reader["Description"]);
				if (Convert.ToInt32(reader["CategoryID"]) == NewItem.CategoryID) New = Convert.ToString(reader["Description"]);
			}
			reader.Close();
			// "MM/dd/yy hh:mm:ss" uses a 12-hour clock with no AM/PM marker, so 2 AM and 2 PM
			// print the same. The "/" is replaced by the current culture's date separator. Each
			// note starts on its own line because of the leading "\n".
			NewItem.Body = NewItem.Body + "\n[" + DateTime.Now.ToString("MM/dd/yy hh:mm:ss") + " Category changed from " + Old + " to " + New + "]";
			return NewItem;
		}

		/// <summary>
		/// The old name comes from the stored item, the new one from whatever the caller put in
		/// NewItem.StatusName.
		/// </summary>
		private TaskListItem AppendStatusChangedText(UserInformation CurrentUser, TaskListItem NewItem, TaskListItem OldItem) {
			NewItem.Body = NewItem.Body + "\n[" + DateTime.Now.ToString("MM/dd/yy hh:mm:ss") + " Status changed from " + OldItem.StatusName + " to " + NewItem.StatusName + "]";
			return NewItem;
		}

		/// <summary>
		/// Same lookup as the category note, over the lists returned by GetTaskListList. An ID not
		/// found leaves that list name empty.
		/// </summary>
		private TaskListItem AppendTaskListChangedText(UserInformation CurrentUser, TaskListItem NewItem, TaskListItem OldItem) {
			string Old = string.Empty;
			string New = string.Empty;
			SqlDataReader reader = GetTaskListList(CurrentUser);
			while (reader.Read()) {
				if (Convert.ToInt32(reader["TaskListID"]) == OldItem.TaskListID) Old = Convert.ToString(reader["TaskListName"]);
				if (Convert.ToInt32(reader["TaskListID"]) == NewItem.TaskListID) New = Convert.ToString(reader["TaskListName"]);
			}
			reader.Close();
			NewItem.Body = NewItem.Body + "\n[" + DateTime.Now.ToString("MM/dd/yy hh:mm:ss") + " Task List changed from " + Old + " to " + New + "]";
			return NewItem;
		}

		#endregion
		#endregion
	}
}
#endregion
