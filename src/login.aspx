<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.login" %>
<html>
<head><title>Task List - Log in</title></head>
<body>
	<form id="Form1" runat="server">
		<h2>Task List</h2>
		<table>
			<tr><td>User name</td><td><asp:TextBox ID="txtUserName" runat="server" /></td></tr>
			<tr><td>Password</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
			<tr><td></td><td><asp:CheckBox ID="chkRememberMe" runat="server" Text="Remember me" /></td></tr>
			<tr><td></td><td><asp:Button ID="btnLogIn" runat="server" Text="Log in" OnClick="btnLogIn_Click" /></td></tr>
		</table>
		<asp:Label ID="lblLoginInvalid" runat="server" ForeColor="Red" Visible="false" />
	</form>
</body>
</html>
