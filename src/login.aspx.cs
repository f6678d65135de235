namespace QuadeVan.GeneralTaskList
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;

	public class login : System.Web.UI.Page
	{
		private TaskList tl = new TaskList();
		protected TextBox txtUserName;
		protected TextBox txtPassword;
		protected CheckBox chkRememberMe;
		private UserInformation CurrentUser = new UserInformation();
		protected Button btnLogIn;
		protected Label lblLoginInvalid;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The focus script is only emitted on the first load, not after a failed login
			// postback.
			if (!this.Page.IsPostBack) SetInputFocus("txtUserName");
		}
		/// <summary>
		/// SetInputFocus puts the cursor focus on a specific field on page load.
		/// </summary>
		/// <param name="ControlName"></param>
		private void SetInputFocus(string ControlName)
		{
			// Build a simple javascript function to find the control
			// and check all iterations of control to find a valid one to give focus
			// Then call the javascript function in the body of the html
			System.Text.StringBuilder sb = new System.Text.StringBuilder("");
			sb.Append("<script language=javascript>");
			sb.Append("function setFocus(ctl) {");
			sb.Append("  if (document.forms[0][ctl] != null)");
			sb.Append("  { document.forms[0][ctl].focus(); }");
			sb.Append("}");
			sb.Append("setFocus('" + ControlName + "');</script>");

			// Check to see if startup was already registered
			if (!ClientScript.IsStartupScriptRegistered("InputFocusHandler")) ClientScript.RegisterStartupScript(this.GetType(),"InputFocusHandler", sb.ToString());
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

		}
		#endregion

		protected void btnLogIn_Click(object sender, System.EventArgs e)
		{
			FormsAuthentication.Initialize();
			CurrentUser.Username = Server.HtmlEncode(txtUserName.Text);
			// The password is HTML-encoded before hashing, so stored hashes must be made the same
			// way: "a<b" is hashed as "a&lt;b".
			CurrentUser.PasswordHash = FormsAuthentication.HashPasswordForStoringInConfigFile(Server.HtmlEncode(txtPassword.Text),"md5");

			// A UserID of 0 means no matching username and password hash.
			CurrentUser.UserID = tl.LogUserIn(CurrentUser.Username, CurrentUser.PasswordHash);
			CurrentUser = tl.GetUserItem(CurrentUser, CurrentUser.UserID);
			// If the username and password are valid you will be assigned a UserID.
			// If you are a valid user you should be assigned to at least one task list.
			// If you are not assigned to a task list, redirect to login with a message
			int i = 0;
			// i counts the rows returned for this user.
			SqlDataReader rdr = tl.GetUserTaskLists(CurrentUser, CurrentUser.UserID);
			while (rdr.Read())
			{
				if (rdr["TaskListID"] != null) i++;
			}
			rdr.Close();

			// An invalid login is reported before the task list check, whatever i is.
			if (CurrentUser.UserID==0)
			{
				this.lblLoginInvalid.Visible = true;
				this.lblLoginInvalid.Text = "Invalid Username or Password";
			} 
			else
			{
				if (i==0) 
				{
					this.lblLoginInvalid.Visible = true;
					this.lblLoginInvalid.Text = "User is not assigned to any Task Lists";
				}
				else
				{
					this.lblLoginInvalid.Visible = false;
					// Stored before the redirect because every other page reads
					// Session["CurrentUser"] and sends users back here without it.
					Session["CurrentUser"] = CurrentUser;
					// Sets the authentication cookie, persistent when "remember me" is checked,
					// and redirects to the requested or default page.
					FormsAuthentication.RedirectFromLoginPage(CurrentUser.Username, chkRememberMe.Checked, FormsAuthentication.FormsCookiePath);
				}
			}




		}




	}
}
