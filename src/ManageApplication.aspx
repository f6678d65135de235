<%@ Page Language="C#" Inherits="QuadeVan.GeneralTaskList.ManageApplication" ValidateRequest="false" %>
<html>
<head><title>Task List - Manage application</title></head>
<body>
	<form id="Form1" runat="server">
		<a href="Default.aspx">Return to task list</a>
		<h3>Status types</h3>
		<asp:ListBox ID="lstStatusTypes" runat="server" Rows="6" /><br />
		<asp:ImageButton ID="imgAddStatus" runat="server" ImageUrl="images/blank.gif" AlternateText="Add" CausesValidation="false" OnClick="imgAddStatus_Click" />
		<asp:LinkButton ID="lnkAddStatus" runat="server" Text="Add" CausesValidation="false" OnClick="lnkAddStatus_Click" />
		<asp:ImageButton ID="imgEditStatus" runat="server" ImageUrl="images/blank.gif" AlternateText="Edit" CausesValidation="false" OnClick="imgEditStatus_Click" />
		<asp:LinkButton ID="lnkEditStatus" runat="server" Text="Edit" CausesValidation="false" OnClick="lnkEditStatus_Click" />
		<asp:ImageButton ID="imgDeleteStatus" runat="server" ImageUrl="images/blank.gif" AlternateText="Delete" CausesValidation="false" OnClick="imgDeleteStatus_Click" />
		<asp:LinkButton ID="lnkDeleteStatus" runat="server" Text="Delete" CausesValidation="false" OnClick="lnkDeleteStatus_Click" />
		<div id="pnlStatus" runat="server">
			<asp:Label ID="lblStatusHeader" runat="server" Text="Status type" /><br />
			Description <asp:TextBox ID="txtStatusDescription" runat="server" OnTextChanged="txtStatusDescription_TextChanged" />
			<asp:RequiredFieldValidator ID="StatusDescriptionValidator" runat="server" ControlToValidate="txtStatusDescription" ErrorMessage="Enter a description" /><br />
			Font flags <asp:TextBox ID="txtStatusFontFlags" runat="server" OnTextChanged="txtStatusFontFlags_TextChanged" /><br />
			<asp:ImageButton ID="imgAddStatusSave" runat="server" ImageUrl="images/blank.gif" AlternateText="Save" OnClick="imgAddStatusSave_Click" />
			<asp:LinkButton ID="lnkAddStatusSave" runat="server" Text="Save" OnClick="lnkAddStatusSave_Click" />
			<asp:ImageButton ID="imgAddStatusCancel" runat="server" ImageUrl="images/blank.gif" AlternateText="Cancel" CausesValidation="false" OnClick="imgAddStatusCancel_Click" />
			<asp:LinkButton ID="lnkAddStatusCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="lnkAddStatusCancel_Click" />
		</div>
		<h3>Categories</h3>
		<asp:ListBox ID="lstCategories" runat="server" Rows="6" /><br />
		<asp:ImageButton ID="imgAddCategory" runat="server" ImageUrl="images/blank.gif" AlternateText="Add" CausesValidation="false" OnClick="imgAddCategory_Click" />
		<asp:LinkButton ID="lnkAddCategory" runat="server" Text="Add" CausesValidation="false" OnClick="lnkAddCategory_Click" />
		<asp:ImageButton ID="imgEditCategory" runat="server" ImageUrl="images/blank.gif" AlternateText="Edit" CausesValidation="false" OnClick="imgEditCategory_Click" />
		<asp:LinkButton ID="lnkEditCategory" runat="server" Text="Edit" CausesValidation="false" OnClick="lnkEditCategory_Click" />
		<asp:ImageButton ID="imgDeleteCategory" runat="server" ImageUrl="images/blank.gif" AlternateText="Delete" CausesValidation="false" OnClick="imgDeleteCategory_Click" />
		<asp:LinkButton ID="lnkDeleteCategory" runat="server" Text="Delete" CausesValidation="false" OnClick="lnkDeleteCategory_Click" />
		<div id="pnlCategory" runat="server">
			<asp:Label ID="lblCategoryHeader" runat="server" Text="Category" /><br />
			Name <asp:TextBox ID="txtCategoryName" runat="server" />
			<asp:RequiredFieldValidator ID="CategoryNameValidator" runat="server" ControlToValidate="txtCategoryName" ErrorMessage="Enter a name" /><br />
			Icon URL <asp:TextBox ID="txtIconUrl" runat="server" /><br />
			<asp:ImageButton ID="imgAddCategorySave" runat="server" ImageUrl="images/blank.gif" AlternateText="Save" OnClick="imgAddCategorySave_Click" />
			<asp:LinkButton ID="lnkAddCategorySave" runat="server" Text="Save" OnClick="lnkAddCategorySave_Click" />
			<asp:ImageButton ID="imgAddCategoryCancel" runat="server" ImageUrl="images/blank.gif" AlternateText="Cancel" CausesValidation="false" OnClick="imgAddCategoryCancel_Click" />
			<asp:LinkButton ID="lnkAddCategoryCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="lnkAddCategoryCancel_Click" />
		</div>
	</form>
</body>
</html>
