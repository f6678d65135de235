/*
 * Runs a user administration page with a drop-down that lists users by name, with each user's ID
 * as the item value. It also has panels for properties, create user, change username, change
 * password and change permissions, and HideAllOtherPanels keeps one of them visible. Most actions
 * read the selected user's ID, load or change that user through TaskList along with the signed-in
 * user from session, then refresh through lnkUserProperties_Click, which shows the properties
 * panel. Passwords are stored as the hash from
 * FormsAuthentication.HashPasswordForStoringInConfigFile. Name, password and permission changes
 * rebuild a new UserInformation from the stored one, replacing one field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace QuadeVan.GeneralTaskList
{
	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.LinkButton lnkUserProperties;
		protected System.Web.UI.WebControls.LinkButton lnkCreateUser;
		protected System.Web.UI.HtmlControls.HtmlGenericControl OtherTasksHeader;
		protected System.Web.UI.HtmlControls.HtmlTable tblManageTaskLists;
		protected System.Web.UI.WebControls.Image imgManageTaskLists;
		protected System.Web.UI.WebControls.LinkButton lnkManageTaskLists;
		protected System.Web.UI.WebControls.LinkButton lnkLogOff;
		protected System.Web.UI.WebControls.DropDownList cboUserList;
		protected System.Web.UI.WebControls.Panel pnlUserProperties;
		protected System.Web.UI.WebControls.Label lblUserPropertiesName;
		protected System.Web.UI.WebControls.Label lblUserPropertiesAssignedTaskLists;
		protected System.Web.UI.WebControls.Label lblUserPropertiesTotalTasks;
		protected System.Web.UI.WebControls.Label lblUserPropertiesLastTaskModified;
		protected System.Web.UI.WebControls.Label lblUserPropertiesLastTaskCreated;
		protected System.Web.UI.WebControls.LinkButton lnkUserPropertiesChangeUsername;
		protected System.Web.UI.WebControls.LinkButton lnkUserPropertiesChangePassword;
		protected System.Web.UI.WebControls.LinkButton lnkUserPropertiesChangeUserPermissions;
		protected System.Web.UI.WebControls.LinkButton lnkUserPropertiesDeleteUser;
		protected System.Web.UI.WebControls.Panel pnlChangePermissions;
		protected System.Web.UI.WebControls.CheckBoxList chkUserPermissions;
		protected System.Web.UI.WebControls.Button btnChangePermissions;
		protected System.Web.UI.WebControls.Panel pnlChangeUsername;
		protected System.Web.UI.WebControls.TextBox txtCurrentUserName;
		protected System.Web.UI.WebControls.TextBox txtNewUserName;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.Button btnChangeUsername;
		protected System.Web.UI.WebControls.Panel pnlChangePassword;
		protected System.Web.UI.WebControls.TextBox txtChangePasswordCurrentUserName;
		protected System.Web.UI.WebControls.TextBox txtOldPassword;
		protected System.Web.UI.WebControls.RequiredFieldValidator OldPasswordValidator;
		protected System.Web.UI.WebControls.TextBox txtNewPassword1;
		protected System.Web.UI.WebControls.TextBox txtNewPassword2;
		protected System.Web.UI.WebControls.CompareValidator PasswordMatchValidator;
		protected System.Web.UI.WebControls.Button btnChangePassword;
		protected System.Web.UI.WebControls.Panel pnlCreateUser;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.RequiredFieldValidator rf1;
		protected System.Web.UI.WebControls.TextBox txtPassword1;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.TextBox txtPassword2;
		protected System.Web.UI.WebControls.CompareValidator CompareValidator1;
		protected System.Web.UI.WebControls.CheckBox chkIsAdministrator;
		protected System.Web.UI.WebControls.CheckBox chkIsManager;
		protected System.Web.UI.WebControls.Button btnCreateUser;
		
		/// <summary>
		/// Provides every user query and change on this page; each call also receives CurrentUser.
		/// </summary>
		TaskList tl = new TaskList();

		/// <summary>
		/// Replaced in Page_Load by the user kept in session.
		/// </summary>
		UserInformation CurrentUser = new UserInformation();


		#region Page init and WebFormDesigner generated code
		/// <summary>
		/// Redirects to login when the session has no user. On the first request it fills the
		/// drop-down, shows the properties of its default selection, adds the delete confirm prompt
		/// and shows OtherTasksHeader only to managers.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (Session["CurrentUser"] == null)
				Response.Redirect("login.aspx");
			else
				this.CurrentUser = (UserInformation)Session["CurrentUser"];

			if (!this.Page.IsPostBack) 
			{
				LoadUserListDropDown();
				// Requires at least one user in the drop-down, since the properties handler reads
				// SelectedItem.Value.
				this.lnkUserProperties_Click(lnkUserProperties, new EventArgs());

				// If the user cancels the confirm, the browser does not post back and the delete
				// handler never runs.
				this.lnkUserPropertiesDeleteUser.Attributes.Add("onclick","return confirm (\"Are you sure you want to delete this User?\");");

				OtherTasksHeader.Visible = false;

				if (CurrentUser.IsManager)
					OtherTasksHeader.Visible = true;
				else
					OtherTasksHeader.Visible = false;


			}
		}

		protected override void OnInit(EventArgs e)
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
		}
		#endregion

		#region Logout and User management
		//exit - destroys the session
		protected void lnkLogOff_Click(object sender, System.EventArgs e)
		{
			// Ends the session and removes the forms authentication ticket before sending the
			// browser to login; passing false lets the current request finish instead of ending it
			// through Response.End.
			Session.Abandon();
			FormsAuthentication.SignOut();
			Response.Redirect("login.aspx", false);
		}

		/// <summary>
		/// Builds the new user with ID 0 and a hash of the first password box, passes it to
		/// AddUser, then reloads the drop-down, selects the new name and shows its properties.
		/// </summary>
		protected void btnCreateUser_Click(object sender, System.EventArgs e) 
		{
			UserInformation tmpUser = new UserInformation(0, 
				this.txtUserName.Text,
				System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(txtPassword1.Text, "md5"),
				this.chkIsManager.Checked,
				this.chkIsAdministrator.Checked);	
			
			tl.AddUser(CurrentUser, tmpUser);

			LoadUserListDropDown();
			// Clearing the selection first means only the item found by name ends up selected;
			// FindByText returns the first item whose text matches the new username.
			cboUserList.SelectedIndex = -1;
			cboUserList.Items.FindByText(tmpUser.Username).Selected = true;
			this.lnkUserProperties_Click(sender, e);
		}

		protected void lnkCreateUser_Click(object sender, System.EventArgs e) 
		{
			HideAllOtherPanels(pnlCreateUser);
		}

		/// <summary>
		/// Makes the given panel visible and hides each of the five panels that is not that exact
		/// object; passing null hides all five.
		/// </summary>
		private void HideAllOtherPanels(Panel VisiblePanel) 
		{
			if (VisiblePanel != null) 
				VisiblePanel.Visible = true;

			if (Object.ReferenceEquals(this.pnlCreateUser, VisiblePanel) == false)
				this.pnlCreateUser.Visible = false;

			if (Object.ReferenceEquals(this.pnlUserProperties, VisiblePanel) == false)
				this.pnlUserProperties.Visible = false;

			if (Object.ReferenceEquals(this.pnlChangeUsername, VisiblePanel) == false)
				this.pnlChangeUsername.Visible = false;

			if (Object.ReferenceEquals(this.pnlChangePassword, VisiblePanel) == false)
				this.pnlChangePassword.Visible = false;

			if (Object.ReferenceEquals(this.pnlChangePermissions, VisiblePanel) == false)
				this.pnlChangePermissions.Visible = false;

		}
		#endregion

		/// <summary>
		/// Rebuilds the user drop-down with Username as text and UserID as value; clearing first
		/// stops repeated calls from duplicating users.
		/// </summary>
		private void LoadUserListDropDown() 
		{
			SqlDataReader dr;
			dr = tl.GetUserList(CurrentUser);
			cboUserList.Items.Clear();
			while (dr.Read()) 
			{
				cboUserList.Items.Add(new ListItem(dr["Username"].ToString(), dr["UserID"].ToString()));
			}
			dr.Close();
		}

		/// <summary>
		/// Shows the properties panel for the user currently selected in the drop-down; most other
		/// handlers call it to refresh the page after a change.
		/// </summary>
		protected void lnkUserProperties_Click(object sender, System.EventArgs e)
		{
			HideAllOtherPanels(pnlUserProperties);
			ShowUserProperties(Convert.ToInt32(this.cboUserList.SelectedItem.Value));
		}

		protected void cboUserList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.lnkUserProperties_Click(sender, e);
		}

		/// <summary>
		/// Fills the properties panel with the name label, a comma-separated list of assigned task
		/// lists, the task count and the last modified and created times. Database text is
		/// HTML-encoded before it goes into the labels.
		/// </summary>
		private void ShowUserProperties(int UserID) 
		{
			this.lblUserPropertiesName.Text = "User Properties - " + Server.HtmlEncode(cboUserList.SelectedItem.Text);

			SqlDataReader dr;

			// Takes the ID from the drop-down again rather than from the UserID argument; the two
			// agree when called from lnkUserProperties_Click.
			dr = tl.GetUserTaskLists(CurrentUser, Convert.ToInt32(this.cboUserList.SelectedItem.Value));
			string tmp = "";
			// Each name gets a trailing separator, so lists Home and Work give "Home, Work, ".
			while(dr.Read())
				tmp += dr["TaskListName"] + ", ";
			dr.Close();

			// Drops the final ", " so the example becomes "Home, Work"; with no rows the string
			// stays empty and is left as is.
			if (tmp.Length > 0)
				tmp = tmp.Substring(0, tmp.Length - 2);

			lblUserPropertiesAssignedTaskLists.Text = "<b>Assigned Task lists:</b> " + Server.HtmlEncode(tmp);

			dr = tl.GetUserProperties(CurrentUser, UserID);
			DateTime dtLastMod;
			DateTime dtLastCreate;
			dtLastMod = DateTime.Now;
			dtLastCreate = DateTime.Now;
			// These defaults show when the properties reader returns no rows; with several rows,
			// the last row's values remain.
			this.lblUserPropertiesTotalTasks.Text = "0";
			this.lblUserPropertiesLastTaskModified.Text = String.Empty;
			this.lblUserPropertiesLastTaskCreated.Text = String.Empty;

			while (dr.Read()) 
			{
				lblUserPropertiesTotalTasks.Text = dr["TaskListItems"].ToString();

				// A null date from the database leaves the label empty instead of failing the
				// DateTime cast.
				if (dr["LastModified"] != System.DBNull.Value) 
				{
					dtLastMod = (DateTime)dr["LastModified"];
					// The format uses two-digit month, day and year and a 12-hour clock without AM
					// or PM, so five past two in the afternoon shows as 02:05.
					this.lblUserPropertiesLastTaskModified.Text = dtLastMod.ToString("MM/dd/yy hh:mm");
				}

				if (dr["LastCreated"] != System.DBNull.Value) 
				{
					dtLastCreate = (DateTime)dr["LastCreated"];
					this.lblUserPropertiesLastTaskCreated.Text = dtLastCreate.ToString("MM/dd/yy hh:mm");
				}
			}
			dr.Close();
		}

		/// <summary>
		/// Loads the selected user, copies the ID, password hash and both role flags into a new
		/// object with only the name changed, and hands old and new to ModifyUser. The drop-down is
		/// then rebuilt and the renamed user reselected by the new name.
		/// </summary>
		protected void btnChangeUsername_Click(object sender, System.EventArgs e)
		{
			UserInformation oldUser = tl.GetUserItem(CurrentUser, Convert.ToInt32(this.cboUserList.SelectedItem.Value));
			UserInformation tmpUser = new UserInformation(oldUser.UserID, this.txtNewUserName.Text, oldUser.PasswordHash, oldUser.IsManager, oldUser.IsAdministrator);
			tl.ModifyUser(CurrentUser, oldUser, tmpUser);

			LoadUserListDropDown();
			cboUserList.SelectedIndex = -1;
			cboUserList.Items.FindByText(tmpUser.Username).Selected = true;

			this.lnkUserProperties_Click(sender, e);
		}

		protected void btnChangePassword_Click(object sender, System.EventArgs e)
		{
			UserInformation oldUser = tl.GetUserItem(CurrentUser, Convert.ToInt32(this.cboUserList.SelectedItem.Value));

			// The typed old password is hashed and compared to the stored hash; on a mismatch the
			// validator is flagged invalid, so its message shows and nothing is saved.
			if (FormsAuthentication.HashPasswordForStoringInConfigFile(txtOldPassword.Text, "MD5") != oldUser.PasswordHash)
				OldPasswordValidator.IsValid = false;
			else if (Page.IsValid)
			{
				UserInformation tmpUser = new UserInformation(oldUser.UserID, oldUser.Username, System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(txtNewPassword1.Text, "MD5"), oldUser.IsManager, oldUser.IsAdministrator);
				tl.ModifyUser(CurrentUser, oldUser, tmpUser);
				this.lnkUserProperties_Click(sender, e);
			}
		}

		/// <summary>
		/// Shows the rename panel with the selected user's name filled in and the new-name box
		/// cleared.
		/// </summary>
		protected void lnkUserPropertiesChangeUsername_Click(object sender, System.EventArgs e)
		{
			HideAllOtherPanels(pnlChangeUsername);

			this.txtCurrentUserName.Text = cboUserList.SelectedItem.Text;
			this.txtNewUserName.Text = String.Empty;
		}

		private void lnkUsrePropertiesChangePassword_Click(object sender, System.EventArgs e)
		{
			HideAllOtherPanels(pnlChangePassword);

			this.txtChangePasswordCurrentUserName.Text = cboUserList.SelectedItem.Text;
			this.txtOldPassword.Text = String.Empty;
			this.txtNewPassword1.Text = String.Empty;
			this.txtNewPassword2.Text = String.Empty;
		}

		/// <summary>
		/// Deletes the selected user, reloads the drop-down and shows the properties of the
		/// reloaded list's default selection.
		/// </summary>
		protected void lnkUserPropertiesDeleteUser_Click(object sender, System.EventArgs e)
		{
			tl.DeleteUser(CurrentUser, tl.GetUserItem(CurrentUser, Convert.ToInt32(this.cboUserList.SelectedItem.Value)));
			LoadUserListDropDown();
			this.lnkUserProperties_Click(sender, e);
		}

		/// <summary>
		/// Shows the permissions panel and ticks the Administrator and Manager boxes to match the
		/// selected user's flags; the list must contain items with both values, because FindByValue
		/// results are used directly.
		/// </summary>
		protected void lnkUserPropertiesChangeUserPermissions_Click(object sender, System.EventArgs e)
		{
			HideAllOtherPanels(pnlChangePermissions);
			UserInformation tmpUser = tl.GetUserItem(CurrentUser, Convert.ToInt32(cboUserList.SelectedItem.Value));
			this.chkUserPermissions.Items.FindByValue("Administrator").Selected = tmpUser.IsAdministrator;
			this.chkUserPermissions.Items.FindByValue("Manager").Selected = tmpUser.IsManager;
		}

		/// <summary>
		/// Rebuilds the selected user with the ticked flags and the unchanged name and hash, saves
		/// through ModifyUser and refreshes the properties. The constructor takes IsManager before
		/// IsAdministrator, which is the order passed here.
		/// </summary>
		protected void btnChangePermissions_Click(object sender, System.EventArgs e)
		{
			UserInformation oldUser = tl.GetUserItem(CurrentUser, Convert.ToInt32(this.cboUserList.SelectedItem.Value));
			UserInformation tmpUser = new UserInformation(oldUser.UserID, oldUser.Username, oldUser.PasswordHash, this.chkUserPermissions.Items.FindByValue("Manager").Selected, this.chkUserPermissions.Items.FindByValue("Administrator").Selected);
			tl.ModifyUser(CurrentUser, oldUser, tmpUser);
			this.lnkUserProperties_Click(sender, e);
		}

		/// <summary>
		/// Passing false lets the current request complete without Response.End.
		/// </summary>
		protected void lnkManageTaskLists_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageTaskList.aspx", false);
		}

		/// <summary>
		/// Shows the password panel and fills the name box from the stored user's name.
		/// </summary>
		protected void lnkUserPropertiesChangePassword_Click(object sender, System.EventArgs e)
		{
			HideAllOtherPanels(pnlChangePassword);
			UserInformation user = tl.GetUserItem(CurrentUser, Convert.ToInt32(cboUserList.SelectedItem.Value));
			this.txtChangePasswordCurrentUserName.Text = user.Username;
		}

		protected void chkUserPermissions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
		}
	}
}
