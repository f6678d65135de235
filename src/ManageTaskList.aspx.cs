namespace QuadeVan.GeneralTaskList
{
	using System;
	using System.ComponentModel;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.Security;
	
	/// <summary>
	/// Every view shows one panel at a time, driven by the task list chosen in cboTaskList.
	/// </summary>
	public class ManageTaskList : Page
	{
		private UserInformation CurrentUser = new UserInformation();
		protected LinkButton lnkTaskListProperties;
		protected LinkButton lnkCreateTaskList;
		protected LinkButton lnkManageUserAssignments;
		protected LinkButton lnkLogOff;
		protected Label lblTaskList;
		protected DropDownList cboTaskList;
		private TaskList tl = new TaskList();
		protected Panel pnlTaskListProperties;
		protected Label lblTaskListPropertiesName;
		protected Label lblTaskListPropertiesAssignedUsers;
		protected Label lblTaskListPropertiesTotalTasks;
		protected Label lblTaskListPropertiesLastTaskModified;
		protected Label lblTaskListPropertiesLastTaskCreated;
		protected LinkButton lnkTaskListPropertiesManageUserAssignments;
		protected LinkButton lnkTaskListPropertiesRenameTaskList;
		protected LinkButton lnkTaskListPropertiesDeleteTaskList;
		protected Panel pnlUserAssignments;
		protected ListBox lstUnassignedUsers;
		protected Button btnAddUser;
		protected Button btnRemoveUser;
		protected ListBox lstAssignedUsers;
		protected Panel pnlCreateTaskList;
		protected TextBox txtCreateTaskList;
		protected Button btnCreateTaskList;
		protected Panel pnlRenameTaskList;
		protected TextBox txtRenameTaskList;
		protected Button btnRenameTaskList;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Get Current User Information
			if (Session["CurrentUser"] == null) Response.Redirect("login.aspx");
			else CurrentUser = (UserInformation)Session["CurrentUser"];

			// The first time the page is loaded we need to get a list of your task lists
			if (!this.Page.IsPostBack)
			{
				LoadTaskListDropDown();
				// Runs the properties handler directly, so a first visit opens on the selected
				// task list's properties, or hides every panel if the user has no lists.
				lnkTaskListProperties_Click(lnkTaskListProperties, new System.EventArgs());
				// Added on first load only, as control attributes persist through view state;
				// returning false from confirm cancels the delete postback.
				lnkTaskListPropertiesDeleteTaskList.Attributes.Add("onclick", "return confirm (\"Are you sure you want to delete this Task List?  All items will be archived.\");");
			}
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCreateTaskList.Command += new System.Web.UI.WebControls.CommandEventHandler(this.btnCreateTaskList_Command);
		}
		#endregion

		/// <summary>
		/// Enables or disables the task list drop down list with all associated labels
		/// </summary>
		/// <param name="Enabled"></param>
		private void EnableTaskListDropDown(bool Enabled)
		{
			lblTaskList.Enabled = Enabled;
			cboTaskList.Enabled = Enabled;
		}

		/// <summary>
		/// Loads the task list drop down box with a list of task lists the user is assigned to
		/// </summary>
		private void LoadTaskListDropDown()
		{
			SqlDataReader rdr = tl.GetTaskListList(CurrentUser);
			// Cleared before refilling so reloading after a create, rename or delete leaves no
			// duplicate entries.
			cboTaskList.Items.Clear();
			while (rdr.Read())
			{
				cboTaskList.Items.Add(new ListItem(rdr["TaskListName"].ToString(), rdr["TaskListID"].ToString()));
			}
			rdr.Close();
		}

		/// <summary>
		/// Shows users assigned and unassigned for a given Task List
		/// </summary>
		/// <param name="TaskListID"></param>
		private void ShowUsersAssignedToTaskList(int TaskListID)
		{
			lstAssignedUsers.Items.Clear();
			lstUnassignedUsers.Items.Clear();

			// Get a complete list of all users in the database
			SqlDataReader allUsers = tl.GetUserList(CurrentUser);
			// Get a list of the users that are assigned to the selected task list
			SqlDataReader assignedUsers = tl.GetUsersAssignedToTaskList(CurrentUser, TaskListID);
			// Every user starts in the unassigned list; each assigned user is then moved across by
			// matching UserID.
			while (allUsers.Read())
			{
				// Assume the user is unassigned until we find out otherwise
				lstUnassignedUsers.Items.Add(new ListItem(allUsers["Username"].ToString(), allUsers["UserID"].ToString()));
			}
			allUsers.Close();

			while (assignedUsers.Read())
			{
				lstAssignedUsers.Items.Add(new ListItem(assignedUsers["Username"].ToString(), assignedUsers["UserID"].ToString()));
				lstUnassignedUsers.Items.Remove(lstUnassignedUsers.Items.FindByValue(assignedUsers["UserID"].ToString()));
			}
			assignedUsers.Close();
		}

		/// <summary>
		/// Shows the selected task lists information. Name, assigned users, total tasks, etc.
		/// </summary>
		private void ShowTaskListProperties(int TaskListID)
		{
			// List names come from the database and are encoded before being shown.
			lblTaskListPropertiesName.Text = "Task List Properties - " + Server.HtmlEncode(cboTaskList.SelectedItem.Text);

			// Load the list of assigned users that have access to see this task list
			SqlDataReader rdr = tl.GetUsersAssignedToTaskList(CurrentUser, TaskListID);
			string users = "";
			while (rdr.Read())
			{
				users = users + rdr["Username"] + ",";
			}
			// Drops the trailing comma, e.g. "ann,bob," becomes "ann,bob"; with no users the label
			// is left empty.
			if (users.Length > 0) users = users.Substring(0,users.Length-1);
			lblTaskListPropertiesAssignedUsers.Text = Server.HtmlEncode(users);
			rdr.Close();


			rdr=tl.GetTaskListProperties(CurrentUser, TaskListID);

			DateTime LastModified = DateTime.Now;
			DateTime LastCreated = DateTime.Now;

			// Reset first so a list with no property row shows 0 tasks and blank dates rather than
			// the previous list's values.
			lblTaskListPropertiesTotalTasks.Text = "0";
			lblTaskListPropertiesLastTaskModified.Text = string.Empty;
			lblTaskListPropertiesLastTaskCreated.Text = string.Empty;
			while (rdr.Read())
			{
				lblTaskListPropertiesTotalTasks.Text = rdr["TaskListItems"].ToString();
				// A null date is left as an empty label.
				if (rdr["LastModified"]!=System.DBNull.Value)
				{
					LastModified = (DateTime)rdr["LastModified"];
					// hh is a 12-hour clock, so 14:05 on 3 March shows as 03/03/yy 02:05.
					lblTaskListPropertiesLastTaskModified.Text = LastModified.ToString("MM/dd/yy hh:mm");
				}
				if (rdr["LastCreated"]!=System.DBNull.Value)
				{
					LastCreated = (DateTime)rdr["LastCreated"];
					lblTaskListPropertiesLastTaskCreated.Text = LastCreated.ToString("MM/dd/yy hh:mm");
				}
			}
			rdr.Close();

		}

		#region Event Handlers
		/// <summary>
		/// The task list drop down will show different things based upon the item selected
		/// If user assignment panel is visible then show its users
		/// If task list properties is visible then show its properties
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void cboTaskList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only the visible panel is refreshed; the others reload when their link is clicked.
			if (pnlUserAssignments.Visible )
			{
				ShowUsersAssignedToTaskList( Convert.ToInt32( cboTaskList.SelectedItem.Value ) );
			} else if (pnlTaskListProperties.Visible)
			{
				ShowTaskListProperties(Convert.ToInt32(cboTaskList.SelectedItem.Value ));
			}
		}

		protected void btnAddUser_Click(object sender, System.EventArgs e)
		{
			// Does nothing unless a user is selected.
			if (lstUnassignedUsers.SelectedIndex == -1) return;
			int TaskListID = Convert.ToInt32(cboTaskList.SelectedItem.Value);
			// Only the UserID is filled in; the two name fields are empty strings.
			tl.AddUserToTaskList(CurrentUser, new UserInformation(Convert.ToInt32(lstUnassignedUsers.SelectedItem.Value),"",""), TaskListID);
			// Both lists are rebuilt from the database after the change.
			ShowUsersAssignedToTaskList(TaskListID);
		}

		protected void btnRemoveUser_Click(object sender, System.EventArgs e)
		{
			if (lstAssignedUsers.SelectedIndex == -1) return;
			int TaskListID = Convert.ToInt32(cboTaskList.SelectedItem.Value);
			tl.RemoveUserFromTaskList(CurrentUser, new UserInformation(Convert.ToInt32(lstAssignedUsers.SelectedItem.Value),"",""), TaskListID);
			ShowUsersAssignedToTaskList(TaskListID);
		}

		/// <summary>
		/// User has clicked on CREATE new Task List.  Hide the Drop Down List and show the Create a New Task List Controls
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lnkCreateTaskList_Click(object sender, System.EventArgs e)
		{
			// A new list doesn't depend on the current selection, so the drop down is disabled
			// while creating.
			EnableTaskListDropDown(false);
			HideAllOtherPanels(this.pnlCreateTaskList);
		}

		/// <summary>
		/// User has clicked RENAME on an existing Task List.  Show the current Task List Drop Down List and hide all other controls except the Rename.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lnkRenameTaskList_Click(object sender, System.EventArgs e)
		{
			EnableTaskListDropDown(true);
			HideAllOtherPanels(this.pnlRenameTaskList);
		}


		/// <summary>
		/// The user has requested to Manage User Assignments.  Hide all other controls except the Manage User Assignments Panel.
		/// Then load all unassigned users and assigned users to the list boxes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lnkManageUserAssignments_Click(object sender, System.EventArgs e)
		{
			HideAllOtherPanels(this.pnlUserAssignments);
			ShowUsersAssignedToTaskList(Convert.ToInt32(cboTaskList.SelectedItem.Value));
		}

		/// <summary>
		/// The user has requested Task List Properties.  Show the Task List Drop Down List and hide all other controls except the Task List Properties Panel.
		/// Then show the details for that task list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lnkTaskListProperties_Click(object sender, System.EventArgs e)
		{
			// If there are no tasklists left for a user then we need no show any controls
			// Handles the case when a user deletes a task list for their selves
			if (cboTaskList.SelectedIndex == -1)
			{
				EnableTaskListDropDown(false);
				// Null hides all four panels.
				HideAllOtherPanels(null);
			}	else
			{
				EnableTaskListDropDown(true);
				HideAllOtherPanels(this.pnlTaskListProperties);
				ShowTaskListProperties( Convert.ToInt32( cboTaskList.SelectedItem.Value ) );
							}
		}

		/// <summary>
		/// HideAllOtherPanels makes visible the VisiblePanel, and invisible all others.
		/// </summary>
		/// <param name="VisiblePanel"></param>
		private void HideAllOtherPanels(Panel VisiblePanel)
		{
			// If visible panel is null then no controls should be visible
			if (VisiblePanel!=null) VisiblePanel.Visible = true;

			// Compares references, so only the panel passed in stays visible.
			if (this.pnlCreateTaskList != VisiblePanel) this.pnlCreateTaskList.Visible = false;
			if (this.pnlUserAssignments != VisiblePanel) this.pnlUserAssignments.Visible = false;
			if (this.pnlTaskListProperties != VisiblePanel) this.pnlTaskListProperties.Visible = false;
			if (this.pnlRenameTaskList != VisiblePanel) this.pnlRenameTaskList.Visible = false;
		}

		/// <summary>
		/// Log Off
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lnkLogOff_Click(object sender, System.EventArgs e)
		{
			// Clear out Session and show login page
			Session.Abandon();  // Clear the session
			// Removes the forms authentication ticket as well as the session, so the next request
			// has to log in again.
			FormsAuthentication.SignOut();
			Response.Redirect("login.aspx");
		}
		#endregion

		protected void lnkDeleteTaskList_Click(object sender, System.EventArgs e)
		{
			tl.DeleteTaskList(CurrentUser, Convert.ToInt32(cboTaskList.SelectedItem.Value));
			LoadTaskListDropDown();
			// Rerunning the properties view shows the first remaining list, or hides everything if
			// none remain.
			lnkTaskListProperties_Click(lnkTaskListProperties, new System.EventArgs());
		}

		private void btnCreateTaskList_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
		}

		protected void btnRenameTaskList_Click(object sender, System.EventArgs e)
		{

			// Blank or whitespace-only names are ignored, but the untrimmed text is what is saved.
			if (txtRenameTaskList.Text.Trim()!="")
			{
				tl.RenameTaskList(CurrentUser, Convert.ToInt32(cboTaskList.SelectedItem.Value), txtRenameTaskList.Text);
				LoadTaskListDropDown();
				// Clears the selection first so only one item ends up selected; a DropDownList
				// with two selected items fails when rendered.
				cboTaskList.SelectedIndex=-1;
				// This expects the reloaded list to hold an item with exactly the text typed.
				cboTaskList.Items.FindByText(txtRenameTaskList.Text).Selected=true;
				lnkTaskListProperties_Click(lnkTaskListProperties, new System.EventArgs());
			}
		}

		private void lnkCreateUser_Click(object sender, System.EventArgs e)
		{

		}

		protected void btnCreateTaskList_Click(object sender, System.EventArgs e)
		{
			if (txtCreateTaskList.Text.Trim()!="")
			{
				tl.CreateTaskList(CurrentUser, txtCreateTaskList.Text);
				LoadTaskListDropDown();
				cboTaskList.Items.FindByText(txtCreateTaskList.Text).Selected=true;
				lnkTaskListProperties_Click(lnkTaskListProperties, new System.EventArgs());


			}
		}
	}
}
