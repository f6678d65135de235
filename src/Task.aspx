<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.Task" %>
<html>
<head><title>Task List - New task</title></head>
<body>
	<form id="Form1" runat="server">
		<asp:LinkButton ID="lnkReturnToTaskList" runat="server" Text="Return to task list" CausesValidation="false" OnClick="lnkReturnToTaskList_Click" />
		| <asp:LinkButton ID="lnkLogOff" runat="server" Text="Log off" CausesValidation="false" OnClick="lnkLogOff_Click" />
		<asp:Panel ID="pnlCreateNewTask" runat="server">
			<h3>New task</h3>
			<table>
				<tr><td>Subject</td><td><asp:TextBox ID="txtTaskSubject" runat="server" Columns="60" /></td></tr>
				<tr><td>Body</td><td><asp:TextBox ID="txtTaskBody" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
				<tr><td>Status</td><td><asp:DropDownList ID="cboTaskStatus" runat="server" /></td></tr>
				<tr><td>Category</td><td><asp:DropDownList ID="cboTaskCategory" runat="server" /></td></tr>
				<tr><td>Created by</td><td><asp:Label ID="lblCreatedBy" runat="server" /></td></tr>
				<tr><td>Created on</td><td><asp:Label ID="lblCreatedOn" runat="server" /></td></tr>
			</table>
			<asp:ImageButton ID="imgSaveTask" runat="server" ImageUrl="images/blank.gif" AlternateText="Save" OnClick="imgSaveTask_Click" />
			<asp:LinkButton ID="lnkSaveTask" runat="server" Text="Save" OnClick="lnkSaveTask_Click" />
		</asp:Panel>
	</form>
</body>
</html>
