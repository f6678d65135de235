/*
 * Drives the site end to end through Browser, signing in as real users, posting their forms and
 * then asserting on page text, raw HTML, form field values and the final URL. The static helpers
 * build each test's setup through the admin pages: CreateUser and CreateTaskList each sign in as
 * admin afresh, NewUser chains them and returns a browser signed in as the new user, and AddTask,
 * ShowList, Edit and Unassign wrap repeated page sequences. Names come from NewName so one test's
 * rows do not clash with another's or with an earlier run's. Every load also passes Browser's
 * checks for server error pages and database connections left open, so a step can fail there
 * without any assertion here.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace QuadeVan.GeneralTaskList.Tests {
	/// <summary>
	/// One test for each thing the pages let a user do, worked through the pages as a user works
	/// them, then the rules those rest on. Each test makes its own users and task lists.
	/// </summary>
	public class JobTests {
		/// <summary>
		/// The GUID gives 32 hex digits and the whole is cut to 14 characters, so the random part
		/// is 14 minus the prefix length: "u" keeps 13 hex digits, while "list" and "R&amp;D " keep
		/// 10 each.
		/// </summary>
		static string NewName(string Prefix) {
			return (Prefix + Guid.NewGuid().ToString("N")).Substring(0, 14);
		}

		static Browser Admin() {
			// Each call makes a new Browser with its own cookies and session, so admin work in a
			// helper leaves the caller's browser on its current page.
			return Browser.SignIn("admin", "admin");
		}

		/// <summary>
		/// A false role flag passes null, so Click removes that checkbox from the form, just as a
		/// browser leaves out an unchecked box.
		/// </summary>
		static void CreateUser(string Name, string Password, bool Administrator = false, bool Manager = false) {
			Browser b = Admin();
			b.Get("ManageUsers.aspx");
			// lnkCreateUser matches no submit or image input, so Click posts it as __EVENTTARGET;
			// the create form appears only after this postback.
			b.Click("lnkCreateUser");
			b.Click("btnCreateUser", ("txtUserName", Name), ("txtPassword1", Password), ("txtPassword2", Password),
				("chkIsAdministrator", Administrator ? "on" : null), ("chkIsManager", Manager ? "on" : null));
		}

		/// <summary>Creates a task list as admin, assigns the users to it and returns its ID.</summary>
		static string CreateTaskList(string Name, params string[] Users) {
			Browser b = Admin();
			b.Get("ManageTaskList.aspx");
			b.Click("lnkCreateTaskList");
			b.Click("btnCreateTaskList", ("txtCreateTaskList", Name));
			// The list's ID is the option value shown under its name in cboTaskList, so the name
			// must be unique; if the name is missing, Option yields an empty string.
			string id = b.Option("cboTaskList", Name);
			b.Click("lnkManageUserAssignments");
			// Each user is added in its own postback, and the option value is looked up on the
			// page the last add returned, since added users drop out of lstUnassignedUsers.
			foreach (string user in Users) b.Click("btnAddUser", ("lstUnassignedUsers", b.Option("lstUnassignedUsers", user)));
			return id;
		}

		/// <summary>Removes User from List as admin; returns admin's browser on the assignments.</summary>
		static Browser Unassign(string User, string List) {
			Browser b = Admin();
			b.Get("ManageTaskList.aspx");
			// Posting cboTaskList as __EVENTTARGET with List's value selects List first, so the
			// assignments opened next belong to List and not to the list the page showed first.
			b.Click("cboTaskList", ("cboTaskList", b.Option("cboTaskList", List)));
			b.Click("lnkManageUserAssignments");
			// The returned browser is left on the assignments page, which lets callers check
			// lstUnassignedUsers.
			b.Click("btnRemoveUser", ("lstAssignedUsers", b.Option("lstAssignedUsers", User)));
			return b;
		}

		/// <summary>A new user with a task list of his own (and the list Other, if named), signed in.</summary>
		static Browser NewUser(out string User, out string List, bool Administrator = false, bool Manager = false, string Other = null) {
			User = NewName("u");
			List = NewName("list");
			CreateUser(User, "pw", Administrator, Manager);
			// The user gets a list before signing in, because sign-in refuses a user with no task
			// list, as SignIn_RefusesWrongPasswordAndUserWithoutTaskList checks.
			CreateTaskList(List, User);
			if (Other != null) CreateTaskList(Other, User);
			// Signing in after every assignment lets the new session see all of the user's lists.
			return Browser.SignIn(User, "pw");
		}

		static void AddTask(Browser b, string Subject, string Status = "Open", string Category = "General") {
			// Loading Default.aspx first makes lnkAdd present whatever page b was on; the task
			// goes into the list that page has selected.
			b.Get("Default.aspx");
			b.Click("lnkAdd");
			// Status and category are posted as option values looked up by their shown text, so
			// the texts must match exactly; Option encodes the text before matching, so names with
			// & still work.
			b.Click("lnkSaveTask", ("txtTaskSubject", Subject), ("txtTaskBody", "body of " + Subject),
				("cboTaskStatus", b.Option("cboTaskStatus", Status)), ("cboTaskCategory", b.Option("cboTaskCategory", Category)));
		}

		static void ShowList(Browser b, string List) {
			b.Get("Default.aspx");
			// cboTaskLists is posted as the event target with its new value, switching the shown
			// list by postback.
			b.Click("cboTaskLists", ("cboTaskLists", b.Option("cboTaskLists", List)));
		}

		/// <summary>Puts the grid row showing Subject into edit mode.</summary>
		static void Edit(Browser b, string Subject) {
			// Captures a row prefix such as DataGrid1$ctl04 from an edit link ending in $ctl00,
			// choosing the link whose following text reaches Subject before any other
			// __doPostBack, so the match cannot run past another row's link. Then b.Click posts
			// DataGrid1$ctl04$ctl00 as the event target.
			string row = Regex.Match(b.Page, "__doPostBack\\(&#39;(DataGrid1\\$ctl\\d+)\\$ctl00&#39;[^<]*</a>(?:(?!__doPostBack).)*?" + Regex.Escape(Subject), RegexOptions.Singleline).Groups[1].Value;
			// An empty row means no row shows Subject; failing here is clearer than posting an
			// empty event target.
			Assert.NotEqual("", row);
			b.Click(row + "$ctl00");
		}

		static void AssertAtLogin(Browser b) {
			// Url is the last request URI after HttpClient follows redirects, so this also holds
			// when a page redirects to the login page.
			Assert.EndsWith("/login.aspx", b.Url.AbsolutePath);
			Assert.Contains("txtPassword", b.Page);
		}

		[Fact]
		public void SignIn_TakesAssignedUserToTaskList() {
			Browser b = Admin();
			// Relies on an existing admin account with password admin that is assigned the General
			// list.
			Assert.EndsWith("/Default.aspx", b.Url.AbsolutePath);
			Assert.Contains("General", b.Options("cboTaskLists"));
		}

		[Fact]
		public void SignIn_RefusesWrongPasswordAndUserWithoutTaskList() {
			Browser b = Browser.SignIn("admin", "wrong");
			AssertAtLogin(b);
			Assert.Contains("Invalid Username or Password", b.Text);

			string user = NewName("u");
			CreateUser(user, "pw");
			b = Browser.SignIn(user, "pw");
			AssertAtLogin(b);
			Assert.Contains("User is not assigned to any Task Lists", b.Text);
		}

		[Fact]
		public void SignIn_RememberMeCookieRebuildsUserInNewSession() {
			string user, list;
			NewUser(out user, out list);
			Browser b = Browser.SignIn(user, "pw", RememberMe: true);
			// Takes the first cookie other than the session cookie as the sign-in cookie; with
			// RememberMe it carries an expiry, while a plain sign-in leaves Expires at
			// DateTime.MinValue, as the next line checks.
			Cookie forms = b.Cookies.GetAllCookies().First(c => c.Name != "ASP.NET_SessionId");
			Assert.NotEqual(DateTime.MinValue, forms.Expires);
			Assert.Equal(DateTime.MinValue, Browser.SignIn(user, "pw").Cookies.GetAllCookies().First(c => c.Name == forms.Name).Expires);

			Browser later = new Browser();
			// The new Browser has no session cookie, so only the copied sign-in cookie can
			// identify the user, and the page must rebuild the user from it with just that user's
			// list.
			later.Cookies.Add(new Uri(Browser.Site), new Cookie(forms.Name, forms.Value, forms.Path));
			later.Get("Default.aspx");
			Assert.EndsWith("/Default.aspx", later.Url.AbsolutePath);
			Assert.Equal(new[] { list }, later.Options("cboTaskLists"));
		}

		[Fact]
		public void SeeTaskList_ShowsTasksOfChosenListInStatusFont() {
			string user, list, other = NewName("list");
			Browser b = NewUser(out user, out list, Other: other);
			ShowList(b, list);
			AddTask(b, "See me", "In Progress", "Bug");
			// Adding a task must return to Default.aspx with the same list still selected.
			Assert.Equal(b.Option("cboTaskLists", list), b.Fields()["cboTaskLists"]);
			// Checked in raw HTML because Text strips tags; the subject appears wrapped in font
			// markup.
			Assert.Contains("<Font color=\"#0000CC\">See me</Font>", b.Page);
			Assert.Matches("In Progress.*Today @ .* by.*" + user, b.Text);
			Assert.Contains("src=\"images/blank.gif\"", b.Page);

			// After switching lists, a refresh postback and then a fresh GET must both keep the
			// other list shown, so the task stays hidden each time.
			b.Click("cboTaskLists", ("cboTaskLists", b.Option("cboTaskLists", other)));
			Assert.DoesNotContain("See me", b.Text);
			b.Click("lnkRefresh");
			Assert.DoesNotContain("See me", b.Text);
			b.Get("Default.aspx");
			Assert.DoesNotContain("See me", b.Text);
		}

		[Fact]
		public void AdministrativeMenu_FollowsRole() {
			string user, list;
			Browser plain = NewUser(out user, out list);
			Assert.DoesNotContain("Administrative tasks", plain.Text);
			Assert.DoesNotContain("Manage task lists", plain.Text);

			Browser manager = NewUser(out user, out list, Manager: true);
			Assert.Contains("Manage task lists", manager.Text);
			Assert.DoesNotContain("Manage users", manager.Text);
			Assert.DoesNotContain("Manage notification", manager.Text);

			Browser administrator = NewUser(out user, out list, Administrator: true);
			Assert.Contains("Manage users", administrator.Text);
			Assert.Contains("Manage application", administrator.Text);
			Assert.Contains("Manage notification", administrator.Text);
			Assert.DoesNotContain("Manage task lists", administrator.Text);
		}

		[Fact]
		public void Paging_FollowsItemsPerPagePreference() {
			string user, list;
			Browser b = NewUser(out user, out list);
			// All six subjects show at first; the later check shows how many appear after lowering
			// items per page to 5.
			for (int i = 1; i <= 6; i++) AddTask(b, "Paged task " + i);
			Assert.Equal(6, Regex.Matches(b.Text, "Paged task").Count);

			b.Get("Preferences.aspx");
			// "5" is posted as the raw option value, not looked up through Option.
			b.Click("cboItemsToShow", ("cboItemsToShow", "5"));
			b.Get("Default.aspx");
			Assert.Equal(5, Regex.Matches(b.Text, "Paged task").Count);
			// Takes the __doPostBack target of the pager link whose text is 2; with six tasks at
			// five per page, that page holds a single task, which must be Paged task 1.
			b.Click(Regex.Match(b.Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">2</a>").Groups[1].Value);
			Assert.Single(Regex.Matches(b.Text, "Paged task"));
			Assert.Contains("Paged task 1", b.Text);
		}

		[Fact]
		public void AddTask_StoresItInChosenList() {
			string user, list;
			Browser b = NewUser(out user, out list);
			b.Click("lnkAdd");
			Assert.Contains("Created by " + user, b.Text);
			// The subject typed before returning must not be saved.
			b.Click("lnkReturnToTaskList", ("txtTaskSubject", "Not saved"));
			Assert.EndsWith("/Default.aspx", b.Url.AbsolutePath);
			Assert.DoesNotContain("Not saved", b.Text);

			b.Click("lnkAdd");
			// imgSaveTask is an image button, so Click posts imgSaveTask.x and .y; the & in the
			// subject checks that encoding survives the save, and the category falls back to
			// whatever Fields read as selected.
			b.Click("imgSaveTask", ("txtTaskSubject", "Saved & shown"), ("cboTaskStatus", b.Option("cboTaskStatus", "Closed")));
			Assert.EndsWith("/Default.aspx", b.Url.AbsolutePath);
			Assert.Matches("Saved & shown Status: Closed", b.Text);
		}

		[Fact]
		public void ChangeTask_AppendsHistoryMovesAndDeletes() {
			string user, list, other = NewName("list");
			Browser b = NewUser(out user, out list, Other: other);
			ShowList(b, list);
			AddTask(b, "Moving task");

			Edit(b, "Moving task");
			// Controls in the edit row carry the grid's name prefix, so each full name is found by
			// its suffix through Field.
			Assert.Contains("body of Moving task", b.Fields()[b.Field("txtTaskBody")]);
			b.Click(b.Field("lnkSaveTask"), (b.Field("txtTaskSubject"), "Moved task"),
				(b.Field("cboTaskStatus"), b.Option(b.Field("cboTaskStatus"), "In Progress")),
				(b.Field("cboTaskCategory"), b.Option(b.Field("cboTaskCategory"), "Bug")),
				(b.Field("cboMoveTo"), b.Option(b.Field("cboMoveTo"), other)));
			// After the move, neither the old nor the new subject shows in the current list.
			Assert.DoesNotContain("Moving task", b.Text);
			Assert.DoesNotContain("Moved task", b.Text);

			ShowList(b, other);
			Edit(b, "Moved task");
			string body = b.Fields()[b.Field("txtTaskBody")];
			Assert.Contains("body of Moving task", body);
			// Each change is appended to the body as a history entry ending in ].
			Assert.Contains(" Category changed from General to Bug]", body);
			Assert.Contains(" Status changed from Open to In Progress]", body);
			Assert.Contains(" Task List changed from " + list + " to " + other + "]", body);

			b.Click(b.Field("lnkCancelTask"));
			Assert.Contains("Moved task", b.Text);
			Assert.DoesNotContain("txtTaskBody", b.Page);
			Edit(b, "Moved task");
			b.Click(b.Field("lnkDeleteTask"));
			Assert.DoesNotContain("Moved task", b.Text);

			ShowList(b, list);
			AddTask(b, "Kept task");
			Edit(b, "Kept task");
			// Another admin session removes the user from other while b still shows the edit row
			// offering other in cboMoveTo; the save must make Load throw, and the task must stay
			// in list.
			Unassign(user, other);
			Assert.ThrowsAny<Exception>(() => b.Click(b.Field("lnkSaveTask"), (b.Field("cboMoveTo"), b.Option(b.Field("cboMoveTo"), other))));
			ShowList(b, list);
			Assert.Contains("Kept task", b.Text);
		}

		[Fact]
		public void Preferences_StoresNotificationAndStartupList() {
			string user, list, other = NewName("list");
			Browser b = NewUser(out user, out list, Other: other);
			b.Get("Preferences.aspx");
			// The checkbox is posted first as the event target on its own, and the period is then
			// saved with btnSaveNotification.
			b.Click("chkShouldNotify", ("chkShouldNotify", "on"));
			b.Click("btnSaveNotification", ("txtNotifyPeriod", "12"));
			b.Click("TaskListToDisplayList", ("TaskListToDisplayList", "SpecificTaskList"));
			b.Click("cboTaskListToView", ("cboTaskListToView", b.Option("cboTaskListToView", other)));

			// A new sign-in shows the preferences were stored, not only kept in the old session.
			b = Browser.SignIn(user, "pw");
			Assert.Equal(b.Option("cboTaskLists", other), b.Fields()["cboTaskLists"]);
			b.Get("Preferences.aspx");
			Assert.Equal("on", b.Fields()["chkShouldNotify"]);
			Assert.Equal("12", b.Fields()["txtNotifyPeriod"]);
			Assert.Equal("SpecificTaskList", b.Fields()["TaskListToDisplayList"]);
		}

		[Fact]
		public void Preferences_StatusesShownAndTheirOrderChangeTaskList() {
			string user, list;
			Browser b = NewUser(out user, out list);
			AddTask(b, "Open task", "Open");
			AddTask(b, "Closed task", "Closed");
			Assert.True(b.Text.IndexOf("Open task") < b.Text.IndexOf("Closed task"));

			b.Get("Preferences.aspx");
			// Two moves up bring Closed to the top, which assumes it starts third among the first
			// three statuses.
			b.Click("btnTaskSortOrderMoveUp", ("lstTaskSortOrder", b.Option("lstTaskSortOrder", "Closed")));
			b.Click("btnTaskSortOrderMoveUp", ("lstTaskSortOrder", b.Option("lstTaskSortOrder", "Closed")));
			Assert.Equal(new[] { "Closed", "Open", "In Progress" }, b.Options("lstTaskSortOrder").Take(3));
			b.Click("btnTaskSortOrderMoveDown", ("lstTaskSortOrder", b.Option("lstTaskSortOrder", "Open")));
			Assert.Equal(new[] { "Closed", "In Progress", "Open" }, b.Options("lstTaskSortOrder").Take(3));
			b.Get("Default.aspx");
			Assert.True(b.Text.IndexOf("Closed task") < b.Text.IndexOf("Open task"));

			b.Get("Preferences.aspx");
			Assert.Equal(new[] { "Closed", "In Progress", "Open" }, b.Options("lstTaskSortOrder").Take(3));
			b.Click("btnDisplayAdd", ("lstDisplayFrom", b.Option("lstDisplayFrom", "Open")));
			b.Click("btnDisplayAdd", ("lstDisplayFrom", b.Option("lstDisplayFrom", "Closed")));
			// Adding Open and Closed and then removing Closed leaves only Open displayed, so
			// Default.aspx then hides Closed task.
			b.Click("btnDisplayRemove", ("lstDisplayTo", b.Option("lstDisplayTo", "Closed")));
			Assert.Equal(new[] { "Open" }, b.Options("lstDisplayTo"));
			b.Get("Default.aspx");
			Assert.Contains("Open task", b.Text);
			Assert.DoesNotContain("Closed task", b.Text);
		}

		[Fact]
		public void ManageTaskLists_CreateRenameAssignAndDelete() {
			string user = NewName("u");
			CreateUser(user, "pw");
			// The prefix puts & and a space in the name, so checks on raw Page compare the
			// HTML-encoded name and checks on Text compare the decoded one.
			string list = NewName("R&D ");
			Browser b = Admin();
			b.Get("ManageTaskList.aspx");
			b.Click("lnkCreateTaskList");
			b.Click("btnCreateTaskList", ("txtCreateTaskList", list));
			Assert.Contains("Task List Properties - " + WebUtility.HtmlEncode(list), b.Page);
			// The admin who creates the list is assigned to it without a separate step, and the
			// new list has no tasks.
			Assert.Matches("Assigned users admin Total tasks 0", b.Text);

			b.Click("lnkTaskListPropertiesRenameTaskList");
			b.Click("btnRenameTaskList", ("txtRenameTaskList", list + "x"));
			Assert.Contains("Task List Properties - " + list + "x", b.Text);
			Assert.DoesNotContain("txtRenameTaskList", b.Page);

			b.Click("lnkTaskListPropertiesManageUserAssignments");
			Assert.Contains("admin", b.Options("lstAssignedUsers"));
			Assert.DoesNotContain("admin", b.Options("lstUnassignedUsers"));
			b.Click("btnAddUser", ("lstUnassignedUsers", b.Option("lstUnassignedUsers", user)));
			Assert.Contains(user, b.Options("lstAssignedUsers"));
			Assert.DoesNotContain(user, b.Options("lstUnassignedUsers"));
			Browser member = Browser.SignIn(user, "pw");
			Assert.Equal(new[] { list + "x" }, member.Options("cboTaskLists"));
			// The task brings Total tasks to 1 and makes the deletion below remove a list that
			// still holds tasks.
			AddTask(member, "Archived task");

			b.Click("lnkTaskListProperties");
			Assert.Matches("Total tasks 1", b.Text);
			b.Click("lnkTaskListPropertiesDeleteTaskList");
			Assert.DoesNotContain(list + "x", b.Options("cboTaskList"));
			Assert.DoesNotContain(list + "x", Admin().Options("cboTaskLists"));
			member.Get("Default.aspx");
			Assert.Empty(member.Options("cboTaskLists"));
			member.Get("Preferences.aspx");
			Assert.Empty(member.Options("cboTaskListToView"));
			AssertAtLogin(Browser.SignIn(user, "pw"));
		}

		[Fact]
		public void ManageTaskLists_UnassignedUserLosesList() {
			string user, list, other = NewName("list");
			NewUser(out user, out list, Other: other);
			Browser b = Unassign(user, other);
			Assert.Contains(user, b.Options("lstUnassignedUsers"));
			Assert.Equal(new[] { list }, Browser.SignIn(user, "pw").Options("cboTaskLists"));
		}

		[Fact]
		public void ManageUsers_CreateRenamePermissionsAndDelete() {
			string user = NewName("u"), list = NewName("R&D ");
			CreateUser(user, "pw");
			CreateTaskList(list, user);
			AddTask(Browser.SignIn(user, "pw"), "Owned task");
			Browser b = Admin();
			b.Get("ManageUsers.aspx");
			Assert.Contains("Manage task lists", b.Text);
			b.Click("cboUserList", ("cboUserList", b.Option("cboUserList", user)));
			Assert.Contains("User Properties - " + user, b.Text);
			Assert.Contains("Assigned Task lists:</b> " + WebUtility.HtmlEncode(list), b.Page);

			b.Click("lnkUserPropertiesChangeUsername");
			// A trailing & checks that the new name is HTML-encoded on the properties page and
			// where the grid shows the task's creator.
			b.Click("btnChangeUsername", ("txtNewUserName", user + "&"));
			Assert.Contains("User Properties - " + WebUtility.HtmlEncode(user + "&"), b.Page);
			Browser owner = Admin();
			ShowList(owner, list);
			Assert.Contains(WebUtility.HtmlEncode(user + "&") + "</span>", owner.Page);

			b.Click("lnkUserPropertiesChangeUsername");
			b.Click("btnChangeUsername", ("txtNewUserName", user + "n"));
			Assert.Contains("User Properties - " + user + "n", b.Text);
			Assert.EndsWith("/Default.aspx", Browser.SignIn(user + "n", "pw").Url.AbsolutePath);

			b.Click("lnkUserPropertiesChangeUserPermissions");
			// The second item of the permission checkbox list is posted with the value Manager,
			// granting the manager role.
			b.Click("btnChangePermissions", ("chkUserPermissions$1", "Manager"));
			Assert.Contains("Manage task lists", Browser.SignIn(user + "n", "pw").Text);

			b.Click("lnkUserPropertiesDeleteUser");
			Assert.DoesNotContain(user + "n", b.Options("cboUserList"));
			Assert.Contains("Invalid Username or Password", Browser.SignIn(user + "n", "pw").Text);
		}

		[Fact]
		public void ManageUsers_PasswordChangeNeedsOldPassword() {
			string user, list;
			NewUser(out user, out list);
			Browser b = Admin();
			b.Get("ManageUsers.aspx");
			b.Click("cboUserList", ("cboUserList", b.Option("cboUserList", user)));
			b.Click("lnkUserPropertiesChangePassword");
			b.Click("btnChangePassword", ("txtOldPassword", "wrong"), ("txtNewPassword1", "new"), ("txtNewPassword2", "new"));
			// The validator message is matched in raw HTML, and the failed change must leave the
			// old password working.
			Assert.Matches("<span id=\"OldPasswordValidator\"[^>]*>The old password is wrong", b.Page);
			Assert.EndsWith("/Default.aspx", Browser.SignIn(user, "pw").Url.AbsolutePath);

			b.Click("btnChangePassword", ("txtOldPassword", "pw"), ("txtNewPassword1", "new"), ("txtNewPassword2", "new"));
			Assert.Contains("User Properties - " + user, b.Text);
			Assert.EndsWith("/Default.aspx", Browser.SignIn(user, "new").Url.AbsolutePath);
		}

		[Fact]
		public void ManageApplication_StatusTypesAndCategoriesReachTaskPage() {
			// Both names are cut to 10 characters, a one-letter prefix and 9 hex digits.
			string status = NewName("s").Substring(0, 10), category = NewName("c").Substring(0, 10);
			Browser b = Admin();
			b.Get("ManageApplication.aspx");
			b.Click("lnkAddStatus");
			// The font flags are stored as raw HTML and read back unchanged once the status is
			// opened for editing.
			b.Click("lnkAddStatusSave", ("txtStatusDescription", status), ("txtStatusFontFlags", "<Font color=\"red\">"));
			Assert.Contains(status, b.Options("lstStatusTypes"));
			b.Click("imgAddCategory");
			b.Click("imgAddCategorySave", ("txtCategoryName", category), ("txtIconUrl", "images/blank.gif"));
			Assert.Contains(category, b.Options("lstCategories"));

			Browser task = Admin();
			task.Click("lnkAdd");
			Assert.Contains(status, task.Options("cboTaskStatus"));
			Assert.Contains(category, task.Options("cboTaskCategory"));

			b.Click("imgEditStatus", ("lstStatusTypes", b.Option("lstStatusTypes", status)));
			Assert.Equal("<Font color=\"red\">", b.Fields()["txtStatusFontFlags"]);
			// Posting the save with the status still selected renames it to status plus "e".
			b.Click("imgAddStatusSave", ("lstStatusTypes", b.Option("lstStatusTypes", status)), ("txtStatusDescription", status + "e"));
			b.Click("lnkDeleteCategory", ("lstCategories", b.Option("lstCategories", category)));
			// Task.aspx is loaded again so that its option lists reflect the rename and the
			// deleted category.
			task.Get("Task.aspx");
			Assert.Contains(status + "e", task.Options("cboTaskStatus"));
			Assert.DoesNotContain(category, task.Options("cboTaskCategory"));

			b.Get("ManageApplication.aspx");
			b.Click("imgDeleteStatus", ("lstStatusTypes", b.Option("lstStatusTypes", status + "e")));
			b.Get("ManageApplication.aspx");
			Assert.DoesNotContain(status + "e", b.Options("lstStatusTypes"));
		}

		[Fact]
		public void ManageNotification_SavesAddress() {
			// The local part is the 14-character name, "tasks" plus 9 hex digits.
			string address = NewName("tasks") + "@example.org";
			Browser b = Admin();
			b.Get("ManageNotification.aspx");
			b.Click("lnkSave", ("txtEmail", address));
			b.Get("ManageNotification.aspx");
			Assert.Equal(address, b.Fields()["txtEmail"]);
		}

		[Fact]
		public void LogOff_SendsNextRequestToLogin() {
			// Each page gets its own remember-me sign-in; log off must clear the lasting sign-in
			// cookie too, or the later GET of Default.aspx would get past the login page.
			foreach (string page in new[] { "Default.aspx", "Task.aspx", "Preferences.aspx", "ManageTaskList.aspx", "ManageUsers.aspx" }) {
				Browser b = Browser.SignIn("admin", "admin", RememberMe: true);
				b.Get(page);
				b.Click("lnkLogOff");
				AssertAtLogin(b);
				b.Get("Default.aspx");
				AssertAtLogin(b);
			}
		}
	}
}
