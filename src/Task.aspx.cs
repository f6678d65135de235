/*
 * Backs the new-task form. The first load fills the status and category drop-downs, shows the
 * creator and the current time, and moves focus to the subject box. Saving builds a TaskListItem
 * from the form and session values, stores it through TaskList.Add and returns to Default.aspx.
 * The user record comes from Session["CurrentUser"], and the target list comes from
 * Session["TaskListID"], both set elsewhere.
 */
namespace QuadeVan.GeneralTaskList {
	#region using directives
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Text;
	using System.Data.SqlClient;
	#endregion

	/// <summary>
	///		Page for creating a new task.
	/// </summary>
	public class Task : System.Web.UI.Page {
		protected System.Web.UI.WebControls.LinkButton lnkReturnToTaskList;
		protected System.Web.UI.WebControls.LinkButton lnkLogOff;
		protected System.Web.UI.WebControls.Panel pnlCreateNewTask;
		protected System.Web.UI.WebControls.TextBox txtTaskSubject;
		protected System.Web.UI.WebControls.TextBox txtTaskBody;
		protected System.Web.UI.WebControls.DropDownList cboTaskStatus;
		protected System.Web.UI.WebControls.DropDownList cboTaskCategory;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblCreatedOn;
	    protected System.Web.UI.WebControls.ImageButton imgSaveTask;
		protected System.Web.UI.WebControls.LinkButton lnkSaveTask;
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
			// Response.Redirect(string) ends the response, so an unauthenticated request does not
			// go on to load lists with an empty user.
			if (Session["CurrentUser"] == null)
				Response.Redirect("login.aspx");
			else
				CurrentUser = (UserInformation)Session["CurrentUser"];

			// The lists and labels are filled only on the first request, so on a postback the view
			// state keeps the user's drop-down choices for the save handler.
			if (!Page.IsPostBack) {
				LoadStatusList();
				LoadCategoryList();
				CreateNewTask();
				SetInputFocus("txtTaskSubject");
			}
		}
		#endregion

		#region Local Procedures
		/// <summary>
		/// Registers a script that focuses the named field in the first form, if it exists. The
		/// fixed key "InputFocusHandler" means only one such script is registered per page.
		/// </summary>
		private void SetInputFocus(string ControlName) {
			StringBuilder Script = new StringBuilder("");

			// Build the script.
			Script.Append("<script language=javascript>");
			Script.Append("function setFocus(ctl) {");
			Script.Append("  if (document.forms[0][ctl] != null)");
			Script.Append("  { document.forms[0][ctl].focus(); }");
			Script.Append("}");
			Script.Append("setFocus('" + ControlName + "');</script>");

			// Start the script.
			if (!ClientScript.IsStartupScriptRegistered("InputFocusHandler"))
				ClientScript.RegisterStartupScript(this.GetType(), "InputFocusHandler", Script.ToString());
		}

		private void CreateNewTask() {
			lblCreatedBy.Text = Server.HtmlEncode(CurrentUser.Username);
			// "hh" is the 12-hour hour with no AM/PM marker, so 14:30 on 5 March shows as
			// "03/05/yy 02:30".
			lblCreatedOn.Text = DateTime.Now.ToString("MM/dd/yy hh:mm");
		}

		private void LoadStatusList() {
			SqlDataReader sdr = tl.GetStatusList(CurrentUser);

			cboTaskStatus.Items.Clear();

			while (sdr.Read()) {
				// The option value comes from the "Value" column, and the save handler stores it
				// as StatusValue.
				cboTaskStatus.Items.Add(new ListItem(sdr["Description"].ToString(), sdr["Value"].ToString()));
			}
			sdr.Close();
		}

		private void LoadCategoryList() {
			SqlDataReader sdr = tl.GetCategoryList(CurrentUser);

			cboTaskCategory.Items.Clear();

			while (sdr.Read()) {
				cboTaskCategory.Items.Add(new ListItem(sdr["Description"].ToString(), sdr["CategoryID"].ToString()));
			}
			sdr.Close();
		}
		#endregion

		#region Control Events
		protected void lnkSaveTask_Click(object sender, System.EventArgs e) {
			TaskListItem t = new TaskListItem();

			// Convert.ToInt32 turns a missing session entry (null) into 0, so the task is then
			// added with list ID 0.
			t.TaskListID = Convert.ToInt32(Session["TaskListID"]);
			// Subject and body are stored HTML-encoded. TaskSummary.Subject decodes them again
			// before showing them, which avoids double encoding.
			t.Subject = Server.HtmlEncode(txtTaskSubject.Text);
			t.Body = Server.HtmlEncode(txtTaskBody.Text);
			t.StatusValue = Convert.ToInt32(cboTaskStatus.SelectedItem.Value);
			t.CategoryID = Convert.ToInt32(cboTaskCategory.SelectedItem.Value);
			t.CreatedDate = DateTime.Now;
			t.ModifiedDate = DateTime.Now;
			t.OwnerUserID = CurrentUser.UserID;

			tl.Add(CurrentUser, t);

			Response.Redirect("Default.aspx");
		}

		protected void lnkReturnToTaskList_Click(object sender, System.EventArgs e) {
			Response.Redirect("Default.aspx");
		}

		protected void lnkLogOff_Click(object sender, System.EventArgs e) {
			System.Web.Security.FormsAuthentication.SignOut();
			Session.Abandon();
			Response.Redirect("login.aspx");
		}

		protected void imgSaveTask_Click(object sender, ImageClickEventArgs e) {
			// The image button and the link share one save path, so any change to saving happens
			// in lnkSaveTask_Click only.
			lnkSaveTask_Click(lnkSaveTask, new EventArgs());
		}

		#endregion
	}
}
