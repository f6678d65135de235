namespace QuadeVan.GeneralTaskList {
	#region using directives
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	#endregion

	/// <summary>
	///		Page for editing the current user's preferences.
	/// </summary>
	public class Preferences : System.Web.UI.Page {
		#region Page Controls
		protected System.Web.UI.WebControls.LinkButton lnkLogOff;
		protected System.Web.UI.WebControls.CheckBox chkShouldNotify;
		protected System.Web.UI.WebControls.TextBox txtNotifyPeriod;
		protected System.Web.UI.WebControls.Button btnSaveNotification;
		protected System.Web.UI.WebControls.RadioButtonList TaskListToDisplayList;
		protected System.Web.UI.WebControls.DropDownList cboTaskListToView;
		protected System.Web.UI.WebControls.DropDownList cboItemsToShow;
		protected System.Web.UI.WebControls.ListBox lstTaskSortOrder;
		protected System.Web.UI.WebControls.Button btnTaskSortOrderMoveUp;
		protected System.Web.UI.WebControls.Button btnTaskSortOrderMoveDown;
		protected System.Web.UI.WebControls.ListBox lstDisplayFrom;
		protected System.Web.UI.WebControls.Button btnDisplayAdd;
		protected System.Web.UI.WebControls.Button btnDisplayRemove;
		protected System.Web.UI.WebControls.ListBox lstDisplayTo;
		#endregion

		private TaskList tl = new TaskList();
		private UserInformation CurrentUser = new UserInformation();

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
		}
		#endregion

		#region Page Events
		protected void Page_Load(object sender, System.EventArgs e) {
			if (Session["CurrentUser"] == null)
				Response.Redirect("login.aspx");
			else
				CurrentUser = (UserInformation)Session["CurrentUser"];
	
			// These run in order: LoadStartupViewOptionSection selects an item in the dropdown
			// that LoadTaskListDropDown fills.
			if (!Page.IsPostBack) {
				chkShouldNotify.Checked = CurrentUser.ShouldNotify;
				txtNotifyPeriod.Text = CurrentUser.NotifyPeriod.ToString();
				txtNotifyPeriod.Enabled = chkShouldNotify.Checked;

				LoadTaskListDropDown();
				LoadStatusTypes();
				LoadStartupViewOptionSection();
				LoadNumberOfItemsToDisplay();
			}
		}
		#endregion

		#region Local Procedures
		private void LoadTaskListDropDown(){
			System.Data.SqlClient.SqlDataReader sdr = tl.GetUserTaskLists(CurrentUser, CurrentUser.UserID);

			// Load the new set of items the user is able to view.
			cboTaskListToView.Items.Clear();

			while(sdr.Read()) {
				cboTaskListToView.Items.Add(new ListItem(sdr["TaskListName"].ToString(), sdr["TaskListID"].ToString()));
			}
			sdr.Close();
		}

		private void LoadStatusTypes() {
			System.Data.SqlClient.SqlDataReader sdr = tl.GetUserSortOrderPreferences(CurrentUser);

			lstDisplayFrom.Items.Clear();
			lstTaskSortOrder.Items.Clear();

			while(sdr.Read()) {
				// One reader fills both lists, so every status appears in each, in the user's
				// saved sort order.
				lstDisplayFrom.Items.Add(new ListItem(sdr["StatusDescription"].ToString(), sdr["StatusID"].ToString()));
				lstTaskSortOrder.Items.Add(new ListItem(sdr["StatusDescription"].ToString(), sdr["StatusID"].ToString()));
			}
			sdr.Close();

			// The statuses the user chose to show come from a second query.
			sdr = tl.GetUserStatusShowPreferences(CurrentUser);

			lstDisplayTo.Items.Clear();

			while (sdr.Read()) {
				lstDisplayTo.Items.Add(new ListItem(sdr["StatusDescription"].ToString(), sdr["StatusID"].ToString()));
			}
			sdr.Close();
		}

		private void LoadStartupViewOptionSection() {
			StartupViewOptionEnum o = tl.GetStartupViewOption(CurrentUser);
			int TaskListID			= tl.GetStartupTaskListID(CurrentUser);

			if (o == StartupViewOptionEnum.LastTaskList)
				TaskListToDisplayList.Items.FindByValue("LastTaskList").Selected = true;
			else
				TaskListToDisplayList.Items.FindByValue("SpecificTaskList").Selected = true;

			// Clearing the selection first leaves exactly one selected item. A DropDownList with
			// two selected items cannot render.
			cboTaskListToView.SelectedIndex = -1;
			// A user assigned to no task lists has no startup list to select.
			if (cboTaskListToView.Items.FindByValue(TaskListID.ToString()) != null)
				cboTaskListToView.Items.FindByValue(TaskListID.ToString()).Selected = true;

		}

		private void LoadNumberOfItemsToDisplay() {
			string itd = tl.GetNumberOfItemsToDisplayPerPage(CurrentUser);

			cboItemsToShow.SelectedIndex = -1;
			// The stored string must match an item value exactly, since it is looked up as text.
			cboItemsToShow.Items.FindByValue(itd).Selected = true;
		}
		#endregion

		#region Control Events
		protected void lnkLogOff_Click(object sender, System.EventArgs e) {
			// The session is abandoned and the forms cookie cleared, so neither session nor cookie
			// can restore the user.
			Session.Abandon();
			System.Web.Security.FormsAuthentication.SignOut();
			Response.Redirect("login.aspx");
		}

		protected void TaskListToDisplayList_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (TaskListToDisplayList.Items.FindByValue("SpecificTaskList").Selected) {
				cboTaskListToView.Enabled = true;
				tl.ChangeStartupViewOption(CurrentUser, StartupViewOptionEnum.SpecificTaskList);
				// The startup list becomes whatever the dropdown shows at the moment the option
				// switches.
				tl.ChangeStartupTaskListID(CurrentUser, Convert.ToInt32(cboTaskListToView.SelectedItem.Value));
			} else {
				tl.ChangeStartupViewOption(CurrentUser, StartupViewOptionEnum.LastTaskList);
				cboTaskListToView.Enabled = false;
			}
		}

		protected void btnTaskSortOrderMoveUp_Click(object sender, System.EventArgs e) {
			// This method will move the item UP in the list
			// The item will be moved up only if there is an item above it.

			ListItem temp;

			int iIndexBefore = (lstTaskSortOrder.SelectedIndex - 1); // current 
			int iIndexAfter = lstTaskSortOrder.SelectedIndex;  // after it's switched up 1.

			// This will ensure that there is a selected item, so no run time error will take place.
			if(lstTaskSortOrder.SelectedIndex == -1) 
				return;
			
			// This will ensure the selectded item is not the top one, so it can be moved up.
			if(lstTaskSortOrder.SelectedIndex != 0) {
				// creates the temporary list item & set it to the selected one
				temp = lstTaskSortOrder.Items[iIndexBefore];

				// The item above moves to just below the selection, and the selected item stays
				// selected. For [A,B,C] with C selected, B is removed and reinserted at 2, giving
				// [A,C,B].
				lstTaskSortOrder.Items.RemoveAt(iIndexBefore); // this removes the item above the selected one

				// this puts the previously above item under the selected one.
				lstTaskSortOrder.Items.Insert(iIndexBefore + 1, temp);

				// Every position is rewritten after each move, so the stored order always runs 0,
				// 1, 2 down the list.
				SaveSortOrderSettings();
			}
		}

		protected void btnTaskSortOrderMoveDown_Click(object sender, System.EventArgs e) {
			// This method will move the item DOWN in the list
			// The item will be moved down only if there is an item below it.

			ListItem temp;

			int iIndexBefore = (lstTaskSortOrder.SelectedIndex + 1); // current 
			int iIndexAfter = lstTaskSortOrder.SelectedIndex;  // after it's switched down 1.
			
			// This will ensure that there is a selected item, so no run time error will take place.
			if(lstTaskSortOrder.SelectedIndex == -1)
				return;
			
			// Removes the ability to move the item if it is the only one in the List.
			if(lstTaskSortOrder.Items.Count == 1)
				return;

			if (lstTaskSortOrder.SelectedIndex != (lstTaskSortOrder.Items.Count - 1)) {
				temp = lstTaskSortOrder.Items[iIndexBefore];

				// For [A,B,C] with A selected, B is removed and reinserted at 0, giving [B,A,C]. A
				// stays selected at 1.
				lstTaskSortOrder.Items.RemoveAt(iIndexBefore);
				lstTaskSortOrder.Items.Insert(iIndexBefore - 1, temp);

				SaveSortOrderSettings();
			}
		}

		protected void btnDisplayAdd_Click(object sender, System.EventArgs e) {
			if (lstDisplayFrom.SelectedItem == null)
				return;

			// Duplicates are found by status ID value.
			if (lstDisplayTo.Items.FindByValue(lstDisplayFrom.SelectedItem.Value) != null)
				return;
			
			// Add takes the source's selected item itself, which arrives selected. Clearing first
			// leaves only one selected item in this single-select list.
			lstDisplayTo.SelectedIndex = -1;
            lstDisplayTo.Items.Add(lstDisplayFrom.SelectedItem);
			
			SaveShowSettings();
		}

		protected void btnDisplayRemove_Click(object sender, System.EventArgs e) {
			// This will ensure that there is a selected item, so no run time error will take place.
			if(lstDisplayTo.SelectedItem == null) 
				return;

			lstDisplayTo.Items.RemoveAt(lstDisplayTo.SelectedIndex);

			SaveShowSettings();
		}

		private void SaveSortOrderSettings() {
			for (int i = 0; i < lstTaskSortOrder.Items.Count; i++) {
				tl.UpdateSortOrderPreferences(CurrentUser, Convert.ToInt32(lstTaskSortOrder.Items[i].Value), i);
			}
		}

		private void SaveShowSettings() {
			// The show settings are replaced as a whole: all are cleared, then each listed status
			// is added back in list order.
			tl.ClearStatusShowPreferences(CurrentUser);

			for (int i = 0; i < lstDisplayTo.Items.Count; i++) {
				tl.AddStatusShowPreference(CurrentUser, Convert.ToInt32(lstDisplayTo.Items[i].Value));
			}
		}

		protected void cboTaskListToView_SelectedIndexChanged(object sender, System.EventArgs e) {
			// A new list is saved only while a specific startup list is chosen.
			if (TaskListToDisplayList.Items.FindByValue("SpecificTaskList").Selected)
				tl.ChangeStartupTaskListID(CurrentUser, Convert.ToInt32(cboTaskListToView.SelectedItem.Value));
		}

		protected void cboItemsToShow_SelectedIndexChanged(object sender, System.EventArgs e) {
			// The item's value string is stored, the same form LoadNumberOfItemsToDisplay looks
			// up.
			tl.SetNumberOfItemsToDisplayPerPage(CurrentUser, cboItemsToShow.SelectedItem.Value);
		}

		protected void chkShouldNotify_CheckedChanged(object sender, System.EventArgs e) {
			// This only enables or disables the box. Nothing is saved until btnSaveNotification is
			// clicked.
			txtNotifyPeriod.Enabled = chkShouldNotify.Checked;
		}

		private void txtNotifyPeriod_TextChanged(object sender, System.EventArgs e) {

		}

		private void txtNotifyPeriod_Unload(object sender, System.EventArgs e) {

		}

		protected void btnSaveNotification_Click(object sender, System.EventArgs e) {
			// Text that is not an integer throws here, before CurrentUser or the database is
			// changed.
			CurrentUser.NotifyPeriod = Convert.ToInt32(txtNotifyPeriod.Text);
			CurrentUser.ShouldNotify = chkShouldNotify.Checked;
			tl.UpdateUserNotification(CurrentUser, CurrentUser.ShouldNotify, CurrentUser.NotifyPeriod);
			// Stored back into session so later pages read the new notification settings.
			Session["CurrentUser"] = CurrentUser;
		}
		#endregion
	}
}
