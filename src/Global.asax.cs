/*
 * Loads the signed-in user's details into session state when a new session starts for a
 * forms-authenticated request, so pages can read Session["CurrentUser"] rather than query the
 * database on every request. The other application and session handlers are empty.
 */
namespace QuadeVan.GeneralTaskList {
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.Security;

	/// <summary>
	///		Summary description for Global.
	/// </summary>
	public class Global : System.Web.HttpApplication {
		public Global() {
			InitializeComponent();
		}
		
		protected void Application_Start(Object sender, EventArgs e) { }
 
		/// <summary>
		/// Runs once per new session. A user who is not forms-authenticated gets no
		/// Session["CurrentUser"], so the pages that check for it send them to login.aspx.
		/// </summary>
		protected void Session_Start(Object sender, EventArgs e) {
			if (HttpContext.Current.User != null) {
				if (HttpContext.Current.User.Identity.AuthenticationType == "Forms") {
					// Read the cookie.
					HttpCookie cookie			= Request.Cookies[FormsAuthentication.FormsCookieName];
					// The decrypted ticket carries the user name that the forms-authentication
					// cookie was issued for.
					FormsAuthenticationTicket t = FormsAuthentication.Decrypt(cookie.Value);
					Debug.WriteLine(t.Name + " " + t.Expiration.ToString());

					TaskList tl				= new TaskList();
                    UserInformation CurrentUser = new UserInformation();
					
					CurrentUser.Username	= t.Name;
					// The user ID is looked up by name from the ticket, and then GetUserItem fills
					// in the remaining fields of the user record using that ID.
					CurrentUser.UserID		= tl.LogUserInFromCookie(CurrentUser.Username);
					CurrentUser				= tl.GetUserItem(CurrentUser, CurrentUser.UserID);

					Session["CurrentUser"] = CurrentUser;
				}
			}
		}
		
		protected void Application_BeginRequest(Object sender, EventArgs e) { }
 
		protected void Application_EndRequest(Object sender, EventArgs e) { }
		
		protected void Application_AuthenticateRequest(Object sender, EventArgs e) { }
 
		protected void Application_Error(Object sender, EventArgs e) { }

		protected void Session_End(Object sender, EventArgs e) { }
 
		protected void Application_End(Object sender, EventArgs e) { }
			
		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
		}
		#endregion
	}
}
