namespace QuadeVan.GeneralTaskList
{
	using System;
	using System.ComponentModel;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class ManageNotification : Page
	{
		private UserInformation CurrentUser = new UserInformation();
		private TaskList tl = new TaskList();
		private string ConnectionString = string.Empty;
		
		protected TextBox txtEmail;
		protected ImageButton imgSave;
		protected LinkButton lnkSave;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"].ToString();
			// Response.Redirect ends the response here, so the rest of the page only runs once a
			// user is in session.
			if (Session["CurrentUser"] == null) Response.Redirect("login.aspx");
			else CurrentUser = (UserInformation)Session["CurrentUser"];

			// The first time the page is loaded we need to show the current notification email
			if (!this.Page.IsPostBack)
			{
				// Only on the first load; on postback the text box keeps the user's edit, which
				// lnkSave_Click then saves.
				LoadNotificationEmail();
			}

		}

		private void LoadNotificationEmail()
		{
			SqlDataReader rdr = tl.GetNotificationEmail(CurrentUser);
			// With no row the text box stays empty.
			if (rdr.Read())
			{
				txtEmail.Text = rdr["NotificationEmail"].ToString();
			}
			rdr.Close();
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

		protected void lnkSave_Click(object sender, System.EventArgs e)
		{
			tl.UpdateNotificationEmail(CurrentUser, txtEmail.Text);
		}

	}
}
