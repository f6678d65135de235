<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.Preferences" %>
<html>
<head><title>Task List - Preferences</title></head>
<body>
	<form id="Form1" runat="server">
		<a href="Default.aspx">Return to task list</a>
		| <asp:LinkButton ID="lnkLogOff" runat="server" Text="Log off" CausesValidation="false" OnClick="lnkLogOff_Click" />
		<h3>Notification</h3>
		<asp:CheckBox ID="chkShouldNotify" runat="server" Text="Notify me" AutoPostBack="true" OnCheckedChanged="chkShouldNotify_CheckedChanged" />
		every <asp:TextBox ID="txtNotifyPeriod" runat="server" Columns="4" /> hours
		<asp:Button ID="btnSaveNotification" runat="server" Text="Save" OnClick="btnSaveNotification_Click" />
		<h3>Task list shown at startup</h3>
		<asp:RadioButtonList ID="TaskListToDisplayList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="TaskListToDisplayList_SelectedIndexChanged">
			<asp:ListItem Value="LastTaskList">Last task list</asp:ListItem>
			<asp:ListItem Value="SpecificTaskList">Specific task list</asp:ListItem>
		</asp:RadioButtonList>
		<asp:DropDownList ID="cboTaskListToView" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cboTaskListToView_SelectedIndexChanged" />
		<h3>Items per page</h3>
		<asp:DropDownList ID="cboItemsToShow" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cboItemsToShow_SelectedIndexChanged">
			<asp:ListItem Value="5">5</asp:ListItem>
			<asp:ListItem Value="10">10</asp:ListItem>
			<asp:ListItem Value="25">25</asp:ListItem>
			<asp:ListItem Value="50">50</asp:ListItem>
			<asp:ListItem Value="100">100</asp:ListItem>
			<asp:ListItem Value="All">All</asp:ListItem>
		</asp:DropDownList>
		<h3>Status sort order</h3>
		<asp:ListBox ID="lstTaskSortOrder" runat="server" Rows="6" />
		<asp:Button ID="btnTaskSortOrderMoveUp" runat="server" Text="Move up" OnClick="btnTaskSortOrderMoveUp_Click" />
		<asp:Button ID="btnTaskSortOrderMoveDown" runat="server" Text="Move down" OnClick="btnTaskSortOrderMoveDown_Click" />
		<h3>Statuses shown</h3>
		<asp:ListBox ID="lstDisplayFrom" runat="server" Rows="6" />
		<asp:Button ID="btnDisplayAdd" runat="server" Text="Add &gt;&gt;" OnClick="btnDisplayAdd_Click" />
		<asp:Button ID="btnDisplayRemove" runat="server" Text="&lt;&lt; Remove" OnClick="btnDisplayRemove_Click" />
		<asp:ListBox ID="lstDisplayTo" runat="server" Rows="6" />
	</form>
</body>
</html>
