namespace QuadeVan.GeneralTaskList
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
    using System.Collections.Specialized;
    using System.Web.Security;

	public class TaskListIndex : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.LinkButton lnkAdd;
		protected System.Web.UI.WebControls.LinkButton lnkRefresh;
		protected System.Web.UI.WebControls.LinkButton lnkMyPreferences;
		protected System.Web.UI.WebControls.LinkButton lnkLogOff;
		protected System.Web.UI.WebControls.DropDownList cboTaskLists;
		private TaskList tl = new TaskList();
		protected System.Web.UI.HtmlControls.HtmlGenericControl AdministrativeTasksHeader;
		protected System.Web.UI.HtmlControls.HtmlTable AdministrativeTasksTable;
		protected System.Web.UI.HtmlControls.HtmlImage imgManageTaskLists;
		protected System.Web.UI.HtmlControls.HtmlAnchor lnkManageTaskLists;
		protected System.Web.UI.HtmlControls.HtmlImage imgManageUsers;
		protected System.Web.UI.HtmlControls.HtmlAnchor lnkManageUsers;
		protected System.Web.UI.HtmlControls.HtmlImage imgManageApplication;
		protected System.Web.UI.HtmlControls.HtmlAnchor lnkManageApplication;
		protected System.Web.UI.HtmlControls.HtmlImage imgManageNotification;
		protected System.Web.UI.HtmlControls.HtmlAnchor lnkManageNotification;
		protected DataGrid DataGrid1;
		private UserInformation CurrentUser = new UserInformation();


		#region Event Handlers
		/// <summary>
		/// Page_Load gets called when the page is loaded
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Get Current User Information
			if (Session["CurrentUser"] == null) Response.Redirect("login.aspx");
			else CurrentUser = (UserInformation)Session["CurrentUser"];

			// The first time the page is loaded we need to get a list of your task lists
			// to check to see if you are assigned to a default start-up task list
			if (!this.Page.IsPostBack)
			{
				CacheFontTagsForTaskSummary();
				LoadTaskListDropDown(cboTaskLists);
				DetermineMenusToShow();
				if (cboTaskLists.SelectedItem != null) ShowTaskList( Convert.ToInt32( cboTaskLists.SelectedItem.Value ) );
			}
		}
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not use the code editor to modify 
		/// the contents of this method.
		/// </summary>
		private void InitializeComponent()
		{    
			this.DataGrid1.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_ItemCommand);
			this.DataGrid1.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.DataGrid1_PageIndexChanged);
			this.DataGrid1.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_CancelCommand);
			this.DataGrid1.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.DataGrid1_EditCommand);
			this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
		}
		#endregion

		#region Page Control Methods
		/// <summary>
		/// Determines which menus to display based upon user role if needed
		/// </summary>
		private void DetermineMenusToShow()
		{
			//------------------------------------------------
			//  Show ALL Administrative Menus
			//  Hide Menus based upon security level
			//------------------------------------------------
			lnkManageTaskLists.Visible = CurrentUser.IsManager;
			imgManageTaskLists.Visible = CurrentUser.IsManager;
			lnkManageUsers.Visible = CurrentUser.IsAdministrator;
			imgManageUsers.Visible = CurrentUser.IsAdministrator;
			lnkManageApplication.Visible = CurrentUser.IsAdministrator;
			imgManageApplication.Visible = CurrentUser.IsAdministrator;
			lnkManageNotification.Visible = CurrentUser.IsAdministrator;
			imgManageNotification.Visible = CurrentUser.IsAdministrator;

			AdministrativeTasksTable.Visible = false;
			AdministrativeTasksHeader.Visible = false;
			if (CurrentUser.IsManager || CurrentUser.IsAdministrator)
			{
				AdministrativeTasksTable.Visible = true;
				AdministrativeTasksHeader.Visible = true;
			}
		}

		/// <summary>
		/// RefreshTaskListDropDown pulls the task lists from the database every time the page is loaded
		/// </summary>
		private void LoadTaskListDropDown(DropDownList cboTaskLists)
		{
			SqlDataReader rdr = tl.GetUserTaskLists(CurrentUser, CurrentUser.UserID);
			cboTaskLists.Items.Clear();
			while (rdr.Read())
			{
				cboTaskLists.Items.Add(new ListItem(rdr["TaskListName"].ToString(), rdr["TaskListID"].ToString()));
			}
			rdr.Close();
			cboTaskLists.SelectedIndex = -1;

			// If a Task List ID is cached then preserve it, otherwise use the start-up task list
			if (Session["TaskListID"]!=null)
			{
				if (cboTaskLists.Items.FindByValue(Session["TaskListID"].ToString())!=null)
					cboTaskLists.Items.FindByValue(Session["TaskListID"].ToString()).Selected=true;
			} else
			{
				int TaskListID = tl.GetStartupTaskListID(CurrentUser);
				if (cboTaskLists.Items.FindByValue(TaskListID.ToString())!=null)
					cboTaskLists.Items.FindByValue(TaskListID.ToString()).Selected=true;
			}
			if (cboTaskLists.SelectedItem != null && cboTaskLists.SelectedItem.Value != string.Empty) Session["TaskListID"]=Convert.ToInt32( cboTaskLists.SelectedItem.Value );
		}

		
		private void CacheFontTagsForTaskSummary()
		{
			System.Collections.Specialized.NameValueCollection StatusFontFlagsCollection = new NameValueCollection();
			SqlDataReader Status = tl.GetStatusList(CurrentUser);
			while (Status.Read())
			{
				StatusFontFlagsCollection.Add(Status["Description"].ToString(), Status["FontFlags"].ToString());
			}
			Status.Close();
			Session["StatusFontFlagsCollection"]=StatusFontFlagsCollection;
		}

		/// <summary>
		/// Loads a status drop down list box from the database
		/// </summary>
		/// <param name="StatusList"></param>
		private void LoadStatusList(DropDownList StatusList)
		{
			SqlDataReader rdr = tl.GetStatusList(CurrentUser);
			while (rdr.Read())
			{
				StatusList.Items.Add(new ListItem(rdr["Description"].ToString(), rdr["Value"].ToString()));
			}
			rdr.Close();
		}

		/// <summary>
		/// Loads a category list drop down box from the database
		/// </summary>
		/// <param name="CategoryList"></param>
		private void LoadCategoryList(DropDownList CategoryList)
		{
			SqlDataReader rdr = tl.GetCategoryList(CurrentUser);
			while (rdr.Read())
			{
				CategoryList.Items.Add(new ListItem(rdr["Description"].ToString(), rdr["CategoryID"].ToString()));
			}
			rdr.Close();
		}


		/// <summary>
		/// Loads all task items for a given task list
		/// </summary>
		/// <param name="TaskListID"></param>
		private void ShowTaskList(int TaskListID)
		{
			// Sort task list items if necessary
			if (TaskListID==0) return;
			int CurrentPageSetting = DataGrid1.CurrentPageIndex;
			DataGrid1.CurrentPageIndex=0;  // If we don't do this we can't set the custom page size
			DataSet ds = tl.GetTaskList(CurrentUser, TaskListID);
			DataView DefaultView = ds.Tables[0].DefaultView;
			if (Session["TaskListSort"]!=null) DefaultView.Sort = Session["TaskListSort"].ToString();


			// Determine the number of rows to display on a page and the current page
			string NumberOfItemsToDisplayPerPage = tl.GetNumberOfItemsToDisplayPerPage(CurrentUser);
			if (NumberOfItemsToDisplayPerPage=="All" && DefaultView.Count>0) DataGrid1.PageSize = DefaultView.Count; 
			else if (NumberOfItemsToDisplayPerPage!="All" && DefaultView.Count>0) DataGrid1.PageSize=Convert.ToInt32(NumberOfItemsToDisplayPerPage);
			else DataGrid1.PageSize=20;  // DEFAULT

			// Now bind the information to the datagrid
			DataGrid1.DataSource = DefaultView;
			DataGrid1.DataBind();
			// Hide the task id on edit
			DataGrid1.Columns[1].Visible = false;

			// If there is more than one page of data then show the page information
			if (DataGrid1.PageCount==1) DataGrid1.PagerStyle.Visible = false;
			else DataGrid1.PagerStyle.Visible = true;

			// If the current index is larger than the page count go back to last page first
			if (CurrentPageSetting>(DataGrid1.PageCount-1))
			{
				DataGrid1.CurrentPageIndex = DataGrid1.PageCount-1;
				DataGrid1.DataBind();
			} else
			{
				DataGrid1.CurrentPageIndex=CurrentPageSetting;
				DataGrid1.DataBind();
			}
		}
		#endregion

		#region DropDown Event Handlers
		/// <summary>
		/// cboTaskLists_SelectedIndexChanged refreshes the task list
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void cboTaskLists_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cboTaskLists.SelectedItem.Value != string.Empty)
			{
				Session["TaskListID"] = Convert.ToInt32( cboTaskLists.SelectedItem.Value );
				ShowTaskList(Convert.ToInt32( cboTaskLists.SelectedItem.Value ));
			}
		}
		#endregion
		#region Events
		/// <summary>
		/// lnkLogOff_Click clears the session and cookies
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lnkLogOff_Click(object sender, System.EventArgs e)
		{
			// Clear out Session and show login page
			Session.Abandon();  // Clear the session
			Response.Cookies.Clear();
			FormsAuthentication.SignOut();
			Response.Redirect("login.aspx");
		}

		/// <summary>
		/// lnkAdd_Click redirects the user to the Task form to add a new item
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void lnkAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Task.aspx");
		}
		#endregion
		#region DataGrid Event Handlers
		private void DataGrid1_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			DataGrid1.EditItemIndex = e.Item.ItemIndex;
			ShowTaskList( Convert.ToInt32( cboTaskLists.SelectedItem.Value ) );

		}

		private void DataGrid1_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			DataGrid1.EditItemIndex = -1;
			DataGrid1.DataBind();
			ShowTaskList( Convert.ToInt32( cboTaskLists.SelectedItem.Value ) );
		}

		protected void lnkRefresh_Click(object sender, System.EventArgs e)
		{
			DataGrid1.EditItemIndex = -1;
			DataGrid1.DataBind();
			ShowTaskList( Convert.ToInt32( cboTaskLists.SelectedItem.Value ) );
		}

		private void DataGrid1_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			System.Web.UI.WebControls.TextBox txtTaskSubject;
			System.Web.UI.WebControls.TextBox txtTaskBody;
			System.Web.UI.WebControls.DropDownList cboTaskStatus;
			System.Web.UI.WebControls.DropDownList cboTaskCategory;
			System.Web.UI.WebControls.DropDownList cboMoveTo;

			int CurrentTaskListID=0;
			int TaskID=0;
			TaskListItem ti;
			if (e.CommandName == "SaveTask")
			{
				//-------------------------------------------------
				//  Save Task Save Task Save Task Save Task Save Task
				//-------------------------------------------------
				TaskID = Convert.ToInt32(e.Item.Cells[1].Text);
				CurrentTaskListID = Convert.ToInt32( cboTaskLists.SelectedItem.Value );
				txtTaskSubject = (System.Web.UI.WebControls.TextBox)e.Item.FindControl("txtTaskSubject");
				txtTaskBody = (System.Web.UI.WebControls.TextBox)e.Item.FindControl("txtTaskBody");
				cboTaskStatus = (System.Web.UI.WebControls.DropDownList)e.Item.FindControl("cboTaskStatus");
				cboTaskCategory = (System.Web.UI.WebControls.DropDownList)e.Item.FindControl("cboTaskCategory");
				cboMoveTo = (System.Web.UI.WebControls.DropDownList)e.Item.FindControl("cboMoveTo");

				//-------------------------------------------------
				//  UPDATE THE DATABASE
				//-------------------------------------------------
				ti = tl.GetTaskListItem(CurrentUser, TaskID, Convert.ToInt32( cboTaskLists.SelectedItem.Value ));
				ti.TaskListID = Convert.ToInt32( cboMoveTo.SelectedItem.Value );

				ti.Body = Server.HtmlEncode(txtTaskBody.Text);
				ti.StatusValue = Convert.ToInt32(cboTaskStatus.SelectedItem.Value);
				ti.CategoryID = Convert.ToInt32(cboTaskCategory.SelectedItem.Value);
				ti.StatusName = cboTaskStatus.SelectedItem.Text;
				ti.Subject = Server.HtmlEncode(txtTaskSubject.Text);
				ti.ModifiedDate = DateTime.Now;
				tl.Modify(CurrentUser, ti, CurrentTaskListID);
				DataGrid1.EditItemIndex = -1;
				ShowTaskList(CurrentTaskListID);

			} else if (e.CommandName == "CancelTask")
			{
				//-------------------------------------------------
				//  Cancel Edit  Cancel Edit  Cancel Edit  Cancel Edit  Cancel Edit 
				//-------------------------------------------------
				CurrentTaskListID = Convert.ToInt32( cboTaskLists.SelectedItem.Value );
				DataGrid1.EditItemIndex = -1;
				ShowTaskList(CurrentTaskListID);

			} else if (e.CommandName == "DeleteTask")
			{
				//-------------------------------------------------
				//  Delete Task  Delete Task  Delete Task  Delete Task  Delete Task 
				//-------------------------------------------------
				TaskID = Convert.ToInt32(e.Item.Cells[1].Text);
				CurrentTaskListID = Convert.ToInt32( cboTaskLists.SelectedItem.Value );
				tl.Delete(CurrentUser, CurrentTaskListID, TaskID);
				DataGrid1.EditItemIndex = -1;
				ShowTaskList(CurrentTaskListID);
			
			}
		}

		/// <summary>
		/// DataGrid1_ItemDataBound accepts a reference to the datagrid item being bound
		/// It then sets the values of the datagrid controls based upon what was passed
		/// from the datageid. This allows you to do custom data binding.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			System.Web.UI.WebControls.DropDownList cboStatus;
			System.Web.UI.WebControls.DropDownList cboCategory;
			System.Web.UI.WebControls.DropDownList cboMoveTo;
			TaskSummary ts;
			DataRowView drv;

			cboStatus = (System.Web.UI.WebControls.DropDownList)e.Item.FindControl("cboTaskStatus");
			cboCategory = (System.Web.UI.WebControls.DropDownList)e.Item.FindControl("cboTaskCategory");
			cboMoveTo = (System.Web.UI.WebControls.DropDownList)e.Item.FindControl("cboMoveTo");
			ts = (TaskSummary)e.Item.FindControl("TaskSummary");
			drv = (DataRowView)e.Item.DataItem;

			if (cboStatus != null)
			{
				LoadStatusList(cboStatus);				
				if (cboStatus.Items.FindByText(drv["Status"].ToString())!=null)
					cboStatus.Items.FindByText(drv["Status"].ToString()).Selected=true;
			}
			if (cboCategory != null)
			{
				LoadCategoryList(cboCategory);
				if (cboCategory.Items.FindByValue(drv["CategoryID"].ToString())!=null)
					cboCategory.Items.FindByValue(drv["CategoryID"].ToString()).Selected=true;
			}
			if (cboMoveTo != null)
			{
				LoadTaskListDropDown(cboMoveTo);
				if (cboMoveTo.Items.FindByValue(drv["TaskListID"].ToString())!=null)
					cboMoveTo.Items.FindByValue(drv["TaskListID"].ToString()).Selected=true;
			}
			if (ts != null)
			{
				ts.Subject = drv["Subject"].ToString();
				ts.Status = drv["Status"].ToString();
				ts.CreatedOn = (DateTime)drv["CreatedDate"];
				ts.LastModified = (DateTime)drv["LastModifiedDate"];
				ts.LastModifiedBy = drv["LastModifiedBy"].ToString();
				ts.CategoryIconUrl = drv["IconUrl"].ToString();
			}

		}

		
		/// <summary>
		/// Datagrid1_PageIndexChanged handles the page up and page down functionality. 
		/// And compensates for page sizing based upon task list items per page setting in preferences
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void DataGrid1_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			DataGrid1.CurrentPageIndex = e.NewPageIndex;
			ShowTaskList( Convert.ToInt32( cboTaskLists.SelectedItem.Value ) );
		}
		#endregion
		#region Administrative Menu Events
		protected void DataGrid1_SelectedIndexChanged(object sender, System.EventArgs e)
		{

		}

		private void lnkManageTaskLists_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageTaskList.aspx");	
		}

		private void lnkManageUsers_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageUsers.aspx");	
		}

		protected void lnkMyPreferences_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Preferences.aspx");	
		}

		private void lnkManageApplication_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageApplication.aspx");	
		}
		#endregion
	}
}
