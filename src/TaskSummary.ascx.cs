/*
 * Shows one task's summary row: subject, last-modified time and user, status text and category
 * icon. Each property setter stores its value and writes it straight into the matching child
 * control, so values must be set after the control's children exist. The Status setter also looks
 * up the status in Session["StatusFontFlagsCollection"] and wraps the subject label in that
 * markup. Because of this, Subject has to be set before Status: setting Subject afterwards
 * replaces the styled label with plain encoded text.
 */
#region using directives
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
#endregion

namespace QuadeVan.GeneralTaskList {
	/// <summary>
	///		Summary description for TaskSummary.
	/// </summary>
	public class TaskSummary : System.Web.UI.UserControl {
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label lblLastModifiedOn;
		protected System.Web.UI.WebControls.Label lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Image imgCategoryIcon;
		private string _Subject = string.Empty;
		private DateTime _CreatedOn = DateTime.Now;
		private DateTime _LastModified = DateTime.Now;
		private string _LastModifiedBy = string.Empty;
		private string _CategoryIconUrl = string.Empty;
		/// <summary>
		/// The default "Open" is returned only by the getter. lblStatus is filled only when Status
		/// is set.
		/// </summary>
		private string _Status = "Open";


		protected void Page_Load(object sender, System.EventArgs e) {
		}

		public string Subject {
			get {
				return _Subject;
			}
			set {
				// The value is decoded and then re-encoded for display. For example, stored "a
				// &amp; b" becomes "a & b" in _Subject and "a &amp; b" in the label, so it appears
				// once as "a & b".
				_Subject = Server.HtmlDecode(value);
				lblSubject.Text = Server.HtmlEncode(_Subject);
			}
		}

		public DateTime CreatedOn {
			get {
				return _CreatedOn;
			}
			set {
				_CreatedOn = value;
			}
		}

		public DateTime LastModified {
			get {
				return _LastModified;
			}
			set {
				_LastModified = value;

				// A time today shows as "Today @" plus the culture's short time, such as "Today @
				// 3:05 PM". Any other day uses the 12-hour "MM/dd/yy hh:mm" format.
				if (value.Date == DateTime.Today.Date)
					lblLastModifiedOn.Text = "Today @ " + value.ToShortTimeString();
				else
					lblLastModifiedOn.Text = value.ToString("MM/dd/yy hh:mm");
			}
		}

		public string LastModifiedBy {
			get {
				return _LastModifiedBy;
			}
			set {
				_LastModifiedBy = value;
				lblLastModifiedBy.Text = Server.HtmlEncode(value);
			}
		}

		public string Status {
			get {
				return _Status;
			}
			set {
				string Flag = string.Empty;

				_Status = value;
				lblStatus.Text = _Status;

				// With no collection in session, the status text is still shown but the subject
				// keeps its plain rendering.
				NameValueCollection StatusFontFlagsCollection = (NameValueCollection)Session["StatusFontFlagsCollection"];

				if(StatusFontFlagsCollection == null)
					return;

				Flag = StatusFontFlagsCollection.Get(value);

				// The flag string is inserted as raw markup and closed with "</Font>", so each
				// entry is expected to be an opening font tag. The subject used here is the value
				// set most recently.
				if(Flag != null) lblSubject.Text = Flag + Server.HtmlEncode(Subject) + "</Font>";
			}
		}

		public string CategoryIconUrl {
			get {
				return _CategoryIconUrl;
			}
			set {
				_CategoryIconUrl = value;
				imgCategoryIcon.ImageUrl = value;
			}
		}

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
	}
}
