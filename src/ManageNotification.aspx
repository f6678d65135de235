<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.ManageNotification" %>
<html>
<head><title>Task List - Manage notification</title></head>
<body>
	<form id="Form1" runat="server">
		<a href="Default.aspx">Return to task list</a>
		<h3>Notification e-mail</h3>
		<asp:TextBox ID="txtEmail" runat="server" Columns="60" />
		<asp:ImageButton ID="imgSave" runat="server" ImageUrl="images/blank.gif" AlternateText="Save" OnClick="lnkSave_Click" />
		<asp:LinkButton ID="lnkSave" runat="server" Text="Save" OnClick="lnkSave_Click" />
	</form>
</body>
</html>
