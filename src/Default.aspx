<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.TaskListIndex" %>
<%@ Register TagPrefix="gtl" TagName="TaskSummary" Src="TaskSummary.ascx" %>
<html>
<head><title>Task List</title></head>
<body>
	<form id="Form1" runat="server">
		<h2>Task List</h2>
		<asp:DropDownList ID="cboTaskLists" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cboTaskLists_SelectedIndexChanged" />
		<asp:LinkButton ID="lnkAdd" runat="server" Text="Add" CausesValidation="false" OnClick="lnkAdd_Click" />
		| <asp:LinkButton ID="lnkRefresh" runat="server" Text="Refresh" CausesValidation="false" OnClick="lnkRefresh_Click" />
		| <asp:LinkButton ID="lnkMyPreferences" runat="server" Text="Preferences" CausesValidation="false" OnClick="lnkMyPreferences_Click" />
		| <asp:LinkButton ID="lnkLogOff" runat="server" Text="Log off" CausesValidation="false" OnClick="lnkLogOff_Click" />
		<div id="AdministrativeTasksHeader" runat="server"><h3>Administrative tasks</h3></div>
		<table id="AdministrativeTasksTable" runat="server">
			<tr><td><img id="imgManageTaskLists" runat="server" src="images/blank.gif" alt="" /><a id="lnkManageTaskLists" runat="server" href="ManageTaskList.aspx">Manage task lists</a></td></tr>
			<tr><td><img id="imgManageUsers" runat="server" src="images/blank.gif" alt="" /><a id="lnkManageUsers" runat="server" href="ManageUsers.aspx">Manage users</a></td></tr>
			<tr><td><img id="imgManageApplication" runat="server" src="images/blank.gif" alt="" /><a id="lnkManageApplication" runat="server" href="ManageApplication.aspx">Manage application</a></td></tr>
			<tr><td><img id="imgManageNotification" runat="server" src="images/blank.gif" alt="" /><a id="lnkManageNotification" runat="server" href="ManageNotification.aspx">Manage notification</a></td></tr>
		</table>
		<asp:DataGrid ID="DataGrid1" runat="server" AllowPaging="true" AutoGenerateColumns="false" OnSelectedIndexChanged="DataGrid1_SelectedIndexChanged">
			<PagerStyle Mode="NumericPages" />
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate><asp:LinkButton runat="server" CommandName="Edit" Text="Edit" CausesValidation="false" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:BoundColumn DataField="TaskID" ReadOnly="true" />
				<asp:TemplateColumn>
					<ItemTemplate><gtl:TaskSummary ID="TaskSummary" runat="server" /></ItemTemplate>
					<EditItemTemplate>
						Subject <asp:TextBox ID="txtTaskSubject" runat="server" Text='<%# Server.HtmlDecode(DataBinder.Eval(Container.DataItem, "Subject").ToString()) %>' /><br />
						<asp:TextBox ID="txtTaskBody" runat="server" TextMode="MultiLine" Rows="8" Columns="60" Text='<%# Server.HtmlDecode(DataBinder.Eval(Container.DataItem, "Body").ToString()) %>' /><br />
						Status <asp:DropDownList ID="cboTaskStatus" runat="server" />
						Category <asp:DropDownList ID="cboTaskCategory" runat="server" />
						Task list <asp:DropDownList ID="cboMoveTo" runat="server" /><br />
						<asp:LinkButton ID="lnkSaveTask" runat="server" CommandName="SaveTask" Text="Save" />
						| <asp:LinkButton ID="lnkCancelTask" runat="server" CommandName="CancelTask" Text="Cancel" CausesValidation="false" />
						| <asp:LinkButton ID="lnkDeleteTask" runat="server" CommandName="DeleteTask" Text="Delete" CausesValidation="false" />
					</EditItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
	</form>
</body>
</html>
