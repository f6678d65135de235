<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.ManageTaskList" %>
<html>
<head><title>Task List - Manage task lists</title></head>
<body>
	<form id="Form1" runat="server">
		<a href="Default.aspx">Return to task list</a>
		| <asp:LinkButton ID="lnkTaskListProperties" runat="server" Text="Task list properties" CausesValidation="false" OnClick="lnkTaskListProperties_Click" />
		| <asp:LinkButton ID="lnkCreateTaskList" runat="server" Text="Create task list" CausesValidation="false" OnClick="lnkCreateTaskList_Click" />
		| <asp:LinkButton ID="lnkManageUserAssignments" runat="server" Text="Manage user assignments" CausesValidation="false" OnClick="lnkManageUserAssignments_Click" />
		| <asp:LinkButton ID="lnkLogOff" runat="server" Text="Log off" CausesValidation="false" OnClick="lnkLogOff_Click" />
		<p><asp:Label ID="lblTaskList" runat="server" Text="Task list" />
		<asp:DropDownList ID="cboTaskList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cboTaskList_SelectedIndexChanged" /></p>
		<asp:Panel ID="pnlTaskListProperties" runat="server">
			<h3><asp:Label ID="lblTaskListPropertiesName" runat="server" /></h3>
			<table>
				<tr><td>Assigned users</td><td><asp:Label ID="lblTaskListPropertiesAssignedUsers" runat="server" /></td></tr>
				<tr><td>Total tasks</td><td><asp:Label ID="lblTaskListPropertiesTotalTasks" runat="server" /></td></tr>
				<tr><td>Last task modified</td><td><asp:Label ID="lblTaskListPropertiesLastTaskModified" runat="server" /></td></tr>
				<tr><td>Last task created</td><td><asp:Label ID="lblTaskListPropertiesLastTaskCreated" runat="server" /></td></tr>
			</table>
			<asp:LinkButton ID="lnkTaskListPropertiesManageUserAssignments" runat="server" Text="Manage user assignments" CausesValidation="false" OnClick="lnkManageUserAssignments_Click" />
			| <asp:LinkButton ID="lnkTaskListPropertiesRenameTaskList" runat="server" Text="Rename task list" CausesValidation="false" OnClick="lnkRenameTaskList_Click" />
			| <asp:LinkButton ID="lnkTaskListPropertiesDeleteTaskList" runat="server" Text="Delete task list" CausesValidation="false" OnClick="lnkDeleteTaskList_Click" />
		</asp:Panel>
		<asp:Panel ID="pnlUserAssignments" runat="server">
			<h3>User assignments</h3>
			Unassigned <asp:ListBox ID="lstUnassignedUsers" runat="server" Rows="8" />
			<asp:Button ID="btnAddUser" runat="server" Text="Assign &gt;&gt;" OnClick="btnAddUser_Click" />
			<asp:Button ID="btnRemoveUser" runat="server" Text="&lt;&lt; Unassign" OnClick="btnRemoveUser_Click" />
			Assigned <asp:ListBox ID="lstAssignedUsers" runat="server" Rows="8" />
		</asp:Panel>
		<asp:Panel ID="pnlCreateTaskList" runat="server">
			<h3>Create task list</h3>
			Name <asp:TextBox ID="txtCreateTaskList" runat="server" />
			<asp:Button ID="btnCreateTaskList" runat="server" Text="Create" OnClick="btnCreateTaskList_Click" />
		</asp:Panel>
		<asp:Panel ID="pnlRenameTaskList" runat="server">
			<h3>Rename task list</h3>
			New name <asp:TextBox ID="txtRenameTaskList" runat="server" />
			<asp:Button ID="btnRenameTaskList" runat="server" Text="Rename" OnClick="btnRenameTaskList_Click" />
		</asp:Panel>
	</form>
</body>
</html>
