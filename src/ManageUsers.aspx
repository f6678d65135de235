<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.WebForm1" %>
<html>
<head><title>Task List - Manage users</title></head>
<body>
	<form id="Form1" runat="server">
		<a href="Default.aspx">Return to task list</a>
		| <asp:LinkButton ID="lnkUserProperties" runat="server" Text="User properties" CausesValidation="false" OnClick="lnkUserProperties_Click" />
		| <asp:LinkButton ID="lnkCreateUser" runat="server" Text="Create user" CausesValidation="false" OnClick="lnkCreateUser_Click" />
		| <asp:LinkButton ID="lnkLogOff" runat="server" Text="Log off" CausesValidation="false" OnClick="lnkLogOff_Click" />
		<div id="OtherTasksHeader" runat="server">
			<h3>Other tasks</h3>
			<table id="tblManageTaskLists" runat="server">
				<tr><td><asp:Image ID="imgManageTaskLists" runat="server" ImageUrl="images/blank.gif" />
				<asp:LinkButton ID="lnkManageTaskLists" runat="server" Text="Manage task lists" CausesValidation="false" OnClick="lnkManageTaskLists_Click" /></td></tr>
			</table>
		</div>
		<p>User <asp:DropDownList ID="cboUserList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cboUserList_SelectedIndexChanged" /></p>
		<asp:Panel ID="pnlUserProperties" runat="server">
			<h3><asp:Label ID="lblUserPropertiesName" runat="server" /></h3>
			<asp:Label ID="lblUserPropertiesAssignedTaskLists" runat="server" /><br />
			Total tasks: <asp:Label ID="lblUserPropertiesTotalTasks" runat="server" /><br />
			Last task modified: <asp:Label ID="lblUserPropertiesLastTaskModified" runat="server" /><br />
			Last task created: <asp:Label ID="lblUserPropertiesLastTaskCreated" runat="server" /><br />
			<asp:LinkButton ID="lnkUserPropertiesChangeUsername" runat="server" Text="Change user name" CausesValidation="false" OnClick="lnkUserPropertiesChangeUsername_Click" />
			| <asp:LinkButton ID="lnkUserPropertiesChangePassword" runat="server" Text="Change password" CausesValidation="false" OnClick="lnkUserPropertiesChangePassword_Click" />
			| <asp:LinkButton ID="lnkUserPropertiesChangeUserPermissions" runat="server" Text="Change permissions" CausesValidation="false" OnClick="lnkUserPropertiesChangeUserPermissions_Click" />
			| <asp:LinkButton ID="lnkUserPropertiesDeleteUser" runat="server" Text="Delete user" CausesValidation="false" OnClick="lnkUserPropertiesDeleteUser_Click" />
		</asp:Panel>
		<asp:Panel ID="pnlChangePermissions" runat="server">
			<h3>Permissions</h3>
			<asp:CheckBoxList ID="chkUserPermissions" runat="server" OnSelectedIndexChanged="chkUserPermissions_SelectedIndexChanged">
				<asp:ListItem Value="Administrator">Administrator</asp:ListItem>
				<asp:ListItem Value="Manager">Manager</asp:ListItem>
			</asp:CheckBoxList>
			<asp:Button ID="btnChangePermissions" runat="server" Text="Save permissions" OnClick="btnChangePermissions_Click" />
		</asp:Panel>
		<asp:Panel ID="pnlChangeUsername" runat="server">
			<h3>Change user name</h3>
			Current <asp:TextBox ID="txtCurrentUserName" runat="server" ReadOnly="true" />
			New <asp:TextBox ID="txtNewUserName" runat="server" />
			<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtNewUserName" ErrorMessage="Enter the new user name" />
			<asp:Button ID="btnChangeUsername" runat="server" Text="Change user name" OnClick="btnChangeUsername_Click" />
		</asp:Panel>
		<asp:Panel ID="pnlChangePassword" runat="server">
			<h3>Change password</h3>
			User <asp:TextBox ID="txtChangePasswordCurrentUserName" runat="server" ReadOnly="true" /><br />
			Old password <asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" />
			<asp:RequiredFieldValidator ID="OldPasswordValidator" runat="server" ControlToValidate="txtOldPassword" Display="Dynamic" ErrorMessage="The old password is wrong" /><br />
			New password <asp:TextBox ID="txtNewPassword1" runat="server" TextMode="Password" /><br />
			Again <asp:TextBox ID="txtNewPassword2" runat="server" TextMode="Password" />
			<asp:CompareValidator ID="PasswordMatchValidator" runat="server" ControlToValidate="txtNewPassword2" ControlToCompare="txtNewPassword1" ErrorMessage="The new passwords do not match" /><br />
			<asp:Button ID="btnChangePassword" runat="server" Text="Change password" OnClick="btnChangePassword_Click" />
		</asp:Panel>
		<asp:Panel ID="pnlCreateUser" runat="server">
			<h3>Create user</h3>
			User name <asp:TextBox ID="txtUserName" runat="server" />
			<asp:RequiredFieldValidator ID="rf1" runat="server" ControlToValidate="txtUserName" ErrorMessage="Enter a user name" /><br />
			Password <asp:TextBox ID="txtPassword1" runat="server" TextMode="Password" />
			<asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtPassword1" ErrorMessage="Enter a password" /><br />
			Again <asp:TextBox ID="txtPassword2" runat="server" TextMode="Password" />
			<asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtPassword2" ControlToCompare="txtPassword1" ErrorMessage="The passwords do not match" /><br />
			<asp:CheckBox ID="chkIsAdministrator" runat="server" Text="Administrator" />
			<asp:CheckBox ID="chkIsManager" runat="server" Text="Manager" /><br />
			<asp:Button ID="btnCreateUser" runat="server" Text="Create user" OnClick="btnCreateUser_Click" />
		</asp:Panel>
	</form>
</body>
</html>
