/*
 * Runs an admin page for two lookup lists, task statuses and categories, each shown in a list box
 * whose item values hold database IDs. Each list has add, edit and delete actions and its own
 * editing panel, and EnablePanel keeps at most one panel visible. An add or edit click stores the
 * chosen mode in ViewState. On the next postback, Page_Load copies that mode back into
 * StatusEditMode or CategoryEditMode before the shared save handler runs, so save knows whether to
 * insert a row or update the selected one. Image buttons forward to the matching link-button
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Configuration;

namespace QuadeVan.GeneralTaskList
{
	public class ManageApplication : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.ListBox lstStatusTypes;
 
		protected System.Web.UI.WebControls.ImageButton imgAddStatus;
		protected System.Web.UI.WebControls.LinkButton lnkAddStatus;
		protected System.Web.UI.WebControls.ImageButton imgEditStatus;
		protected System.Web.UI.WebControls.LinkButton lnkEditStatus;
		protected System.Web.UI.WebControls.ImageButton imgDeleteStatus;
		protected System.Web.UI.WebControls.LinkButton lnkDeleteStatus;

		protected System.Web.UI.WebControls.ListBox lstCategories;

		protected System.Web.UI.WebControls.ImageButton imgAddCategory;
		protected System.Web.UI.WebControls.LinkButton lnkAddCategory;
		protected System.Web.UI.WebControls.ImageButton imgEditCategory;
		protected System.Web.UI.WebControls.LinkButton lnkEditCategory;
		protected System.Web.UI.WebControls.ImageButton imgDeleteCategory;
		protected System.Web.UI.WebControls.LinkButton lnkDeleteCategory;

		protected System.Web.UI.HtmlControls.HtmlGenericControl pnlStatus;
		protected System.Web.UI.WebControls.Label lblStatusHeader;
		protected System.Web.UI.WebControls.TextBox txtStatusDescription;
		protected System.Web.UI.WebControls.RequiredFieldValidator StatusDescriptionValidator;
		protected System.Web.UI.WebControls.TextBox txtStatusFontFlags;
		protected System.Web.UI.WebControls.ImageButton imgAddStatusSave;
		protected System.Web.UI.WebControls.LinkButton lnkAddStatusSave;
		protected System.Web.UI.WebControls.ImageButton imgAddStatusCancel;
		protected System.Web.UI.WebControls.LinkButton lnkAddStatusCancel;

		protected System.Web.UI.HtmlControls.HtmlGenericControl pnlCategory;
		protected System.Web.UI.WebControls.Label lblCategoryHeader;
		protected System.Web.UI.WebControls.TextBox txtCategoryName;
		protected System.Web.UI.WebControls.RequiredFieldValidator CategoryNameValidator;
		protected System.Web.UI.WebControls.TextBox txtIconUrl;
		protected System.Web.UI.WebControls.ImageButton imgAddCategorySave;
		protected System.Web.UI.WebControls.LinkButton lnkAddCategorySave;
		protected System.Web.UI.WebControls.ImageButton imgAddCategoryCancel;
		protected System.Web.UI.WebControls.LinkButton lnkAddCategoryCancel;
		/// <summary>
		/// Replaced in Page_Load by the user kept in session; the list loaders pass it to TaskList
		/// when reading statuses and categories.
		/// </summary>
		private UserInformation CurrentUser = new UserInformation();

		/// <summary>
		/// Supplies the status and category readers, while the add, edit and delete steps go
		/// straight to StatusItem and CategoryItem with the connection string.
		/// </summary>
		TaskList tl = new TaskList();
		/// <summary>
		/// Filled from the ConnectionString app setting on every request, before any handler needs
		/// it.
		/// </summary>
		string ConnectionString = string.Empty;
		/// <summary>
		/// Per-request copies of the edit mode; the initial AddNew holds only until Page_Load
		/// restores a value saved to ViewState by an earlier add or edit click.
		/// </summary>
		private EditMode CategoryEditMode = EditMode.AddNew;
		private EditMode StatusEditMode = EditMode.AddNew;
		private enum EditMode { AddNew, Edit };
		private enum PanelToDisplay { StatusPanel, CategoryPanel };

		#region Page initialization section

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Read on every request, postbacks included, because fields do not survive between
			// requests and the save, edit and delete handlers all pass it on.
			ConnectionString = ConfigurationSettings.AppSettings["ConnectionString"].ToString();
			
			//Because ViewState only takes type object when saving, we have to convert to a usable type here or we get a cast exception error
			if (this.ViewState["CategoryEditMode"] != null)
				this.CategoryEditMode = (EditMode)this.ViewState["CategoryEditMode"];
			if (this.ViewState["StatusEditMode"] != null)
				this.StatusEditMode = (EditMode)this.ViewState["StatusEditMode"];

			// Without a user in session the browser is sent to the login page; otherwise the
			// stored user is used for the list queries below.
			if (Session["CurrentUser"] == null)
				Response.Redirect("login.aspx");
			else
				this.CurrentUser = (UserInformation)Session["CurrentUser"];

			// Lists, panel visibility and the confirm attributes are set only on the first
			// request; on postbacks ASP.NET restores them from view state, along with the list
			// selection that the edit and delete handlers read.
			if (!this.Page.IsPostBack) 
			{
				LoadStatusTypes();
				LoadCategories();

				// Both editing panels start hidden until an add or edit click shows one.
				this.pnlStatus.Visible = false;
				this.pnlCategory.Visible = false;

				//register the onclick events for the linkbutton and imge button to confirm item deletion
				lnkDeleteCategory.Attributes.Add("onclick","return confirm (\"Are you sure you want to delete this category?\");");
				// Returning the result of confirm from onclick lets the browser cancel the
				// postback when the user picks Cancel, so the delete handler never runs.
				lnkDeleteStatus.Attributes.Add("onclick","return confirm (\"Are you sure you want to delete this status?\");");
				imgDeleteCategory.Attributes.Add("onclick","return confirm (\"Are you sure you want to delete this category?\");");
				imgDeleteStatus.Attributes.Add("onclick","return confirm (\"Are you sure you want to delete this status?\");");
			}
		}
		#endregion

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

		/// <summary>
		/// Rebuilds the status list from the reader: item text is Description and item value is
		/// StatusID as text, which the edit and delete handlers turn back into an int with
		/// Convert.ToInt32. Clearing first keeps repeated calls from duplicating items.
		/// </summary>
		private void LoadStatusTypes()
		{
			SqlDataReader dr;
			dr = tl.GetStatusList(CurrentUser);
			lstStatusTypes.Items.Clear();
			while (dr.Read()) 
			{
				lstStatusTypes.Items.Add(new ListItem(dr["Description"].ToString(), dr["StatusID"].ToString()));
			}
			// Closes the reader once all rows are read; nothing else in this method closes it.
			dr.Close();
		}

		/// <summary>
		/// Same pattern as LoadStatusTypes for categories, with CategoryID as the item value.
		/// </summary>
		private void LoadCategories() 
		{
			SqlDataReader dr;
			dr = tl.GetCategoryList(CurrentUser);
			lstCategories.Items.Clear();
			while (dr.Read()) 
			{
				lstCategories.Items.Add(new ListItem(dr["Description"].ToString(), dr["CategoryID"].ToString()));
			}
			dr.Close();
		}

		/// <summary>
		/// Hides both panels before showing the requested one, so at most one editing panel is
		/// visible; a value matching neither case leaves both hidden.
		/// </summary>
		private void EnablePanel(PanelToDisplay ThePanel)
		{
			pnlStatus.Visible = false;
			pnlCategory.Visible = false;

			switch (ThePanel)
			{
				case PanelToDisplay.CategoryPanel:
					pnlCategory.Visible = true;
					break;
				case PanelToDisplay.StatusPanel:
					pnlStatus.Visible = true;
					break;
			}
		}

		/// <summary>
		/// Shared save for the status panel, also reached from imgAddStatusSave_Click. In AddNew
		/// mode it inserts a row and appends a list item whose value is the ID returned by
		/// AddStatusItem, so a returned 7 gives the value "7". In Edit mode it reloads the selected
		/// status, overwrites its description and font flags, writes it back and renames the
		/// selected list item. StatusEditMode here is the value Page_Load restored from ViewState.
		/// </summary>
		protected void lnkAddStatusSave_Click(object sender, System.EventArgs e)
		{
			//this will add the status type to the list box and the DB
			int tmpID;
			StatusItem tmpStatusItem;
			
			if (StatusEditMode == EditMode.AddNew) 
			{
				tmpID = StatusItem.AddStatusItem(txtStatusDescription.Text, txtStatusFontFlags.Text, ConnectionString);

				//this code would work for the normal list and the dropdown
				lstStatusTypes.Items.Add(new ListItem(txtStatusDescription.Text, tmpID.ToString()));
			}

			// The two modes exclude each other, so at most one of these branches runs.
			if (StatusEditMode == EditMode.Edit) 
			{
				// Relies on the list selection still pointing at the item chosen when Edit was
				// clicked, since the ID is read from it again here.
				tmpStatusItem = StatusItem.GetStatusItem(Convert.ToInt32(lstStatusTypes.SelectedItem.Value), ConnectionString);
				tmpStatusItem.Description =txtStatusDescription.Text;
				tmpStatusItem.FontFlags = txtStatusFontFlags.Text;
				tmpStatusItem.Update(ConnectionString);

				lstStatusTypes.SelectedItem.Text = txtStatusDescription.Text;
			}
			
			pnlStatus.Visible = false;
		}

		protected void lnkAddStatusCancel_Click(object sender, System.EventArgs e)
		{
			pnlStatus.Visible = false;
		}

		/// <summary>
		/// Records AddNew in ViewState for the following save postback, clears both text boxes and
		/// shows the status panel. Only ViewState is written here; the StatusEditMode field is
		/// filled from it on the next request.
		/// </summary>
		protected void lnkAddStatus_Click(object sender, System.EventArgs e)
		{
			this.ViewState["StatusEditMode"] = EditMode.AddNew;
			txtStatusDescription.Text = string.Empty;
			txtStatusFontFlags.Text = string.Empty;
			EnablePanel(PanelToDisplay.StatusPanel);
		}

		/// <summary>
		/// Category counterpart of lnkAddStatus_Click, clearing the name and icon URL boxes.
		/// </summary>
		protected void lnkAddCategory_Click(object sender, System.EventArgs e) 
		{
			this.ViewState["CategoryEditMode"] = EditMode.AddNew;
			txtCategoryName.Text = string.Empty;
			txtIconUrl.Text = string.Empty;
			EnablePanel(PanelToDisplay.CategoryPanel);
		}


		/// <summary>
		/// With no status selected it returns without showing the panel. Otherwise it stores Edit
		/// mode in ViewState, loads the status by the selected item's ID and fills the text boxes
		/// with its current description and font flags before showing the panel.
		/// </summary>
		protected void lnkEditStatus_Click(object sender, System.EventArgs e)
		{
			if (lstStatusTypes.SelectedItem == null)
				return;

			this.ViewState["StatusEditMode"] = EditMode.Edit;
			StatusItem tmp = StatusItem.GetStatusItem(Convert.ToInt32(lstStatusTypes.SelectedItem.Value), ConnectionString);
			this.txtStatusDescription.Text = tmp.Description;
			this.txtStatusFontFlags.Text = tmp.FontFlags;
			EnablePanel(PanelToDisplay.StatusPanel);
		}

		/// <summary>
		/// Deletes the selected status row by ID and then removes its item from the list; with
		/// nothing selected it does nothing. The client-side confirm added in Page_Load runs before
		/// this postback is sent.
		/// </summary>
		protected void lnkDeleteStatus_Click(object sender, System.EventArgs e)
		{
			if (lstStatusTypes.SelectedItem == null)
				return;
			
			// The database row goes first, so if DeleteStatusItem throws, the list item stays in
			// place.
			StatusItem.DeleteStatusItem(Convert.ToInt32(lstStatusTypes.SelectedItem.Value), ConnectionString);
			lstStatusTypes.Items.Remove(lstStatusTypes.SelectedItem);
		}

		/// <summary>
		/// Same flow as lnkEditStatus_Click for categories: the category's Description fills the
		/// name box and IconUrl fills the icon box.
		/// </summary>
		protected void lnkEditCategory_Click(object sender, System.EventArgs e)
		{
			if(lstCategories.SelectedItem == null)
				return;

			this.ViewState["CategoryEditMode"] = EditMode.Edit;
			CategoryItem tmp = CategoryItem.GetCategoryItem(Convert.ToInt32(lstCategories.SelectedItem.Value), ConnectionString);
			this.txtCategoryName.Text = tmp.Description;
			this.txtIconUrl.Text = tmp.IconUrl;
			EnablePanel(PanelToDisplay.CategoryPanel);
		}

		/// <summary>
		/// Category counterpart of lnkDeleteStatus_Click, deleting the row before removing the list
		/// item.
		/// </summary>
		protected void lnkDeleteCategory_Click(object sender, System.EventArgs e)
		{
			if (lstCategories.SelectedItem == null)
				return;

			CategoryItem.DeleteCategoryItem(Convert.ToInt32(lstCategories.SelectedItem.Value), ConnectionString);
			lstCategories.Items.Remove(lstCategories.SelectedItem);
		}

		/// <summary>
		/// Category counterpart of lnkAddStatusSave_Click, driven by CategoryEditMode as restored
		/// in Page_Load; the name box maps to Description and the icon box to IconUrl.
		/// </summary>
		protected void lnkAddCategorySave_Click(object sender, System.EventArgs e)
		{
			int tmpID;
			CategoryItem tmpCategoryItem;
			
			if (CategoryEditMode == EditMode.AddNew) 
			{
				tmpID = CategoryItem.AddCategoryItem(txtCategoryName.Text, txtIconUrl.Text, ConnectionString);

				//this code would work for the normal list and the dropdown
				lstCategories.Items.Add(new ListItem(txtCategoryName.Text, tmpID.ToString()));
			}

			if (CategoryEditMode == EditMode.Edit) 
			{
				// As with statuses, the ID comes from the current list selection, which must still
				// be the item chosen when Edit was clicked.
				tmpCategoryItem = CategoryItem.GetCategoryItem(Convert.ToInt32(lstCategories.SelectedItem.Value), ConnectionString);
				tmpCategoryItem.Description = this.txtCategoryName.Text;
				tmpCategoryItem.IconUrl = txtIconUrl.Text;
				tmpCategoryItem.Update(ConnectionString);
				
				lstCategories.SelectedItem.Text = txtCategoryName.Text;
			}
			
			pnlCategory.Visible = false;
		}

		protected void lnkAddCategoryCancel_Click(object sender, System.EventArgs e)
		{
			pnlCategory.Visible = false;
		}

		protected void imgAddCategoryCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			pnlCategory.Visible = false;
		}

		/// <summary>
		/// Forwards to the link-button save handler, which does not read its sender.
		/// </summary>
		protected void imgAddCategorySave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.lnkAddCategorySave_Click(lnkAddCategory, new EventArgs());
		}

		protected void imgAddStatusSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.lnkAddStatusSave_Click(lnkAddStatus, new EventArgs());
		}

		protected void imgAddStatusCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			pnlStatus.Visible = false;
		}

		protected void imgAddStatus_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// The image-button handlers reuse the link-button handlers, so both controls of each
			// pair behave alike.
			this.lnkAddStatus_Click(lnkAddStatus, new EventArgs());
		}

		protected void imgEditStatus_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.lnkEditStatus_Click(lnkEditStatus, new EventArgs());
		}

		protected void imgDeleteStatus_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.lnkDeleteStatus_Click(lnkDeleteStatus, new EventArgs());
		}
		
		protected void imgAddCategory_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.lnkAddCategory_Click(lnkAddCategory, new EventArgs());
		}

		protected void imgEditCategory_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.lnkEditCategory_Click(lnkEditCategory, new EventArgs());
		}

		protected void imgDeleteCategory_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.lnkDeleteCategory_Click(lnkDeleteCategory, new EventArgs());
		}

		protected void txtStatusDescription_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		protected void txtStatusFontFlags_TextChanged(object sender, System.EventArgs e)
		{
			
		}
	}
}
