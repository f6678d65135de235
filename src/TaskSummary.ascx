<%@ Control Language="C#" Inherits="QuadeVan.GeneralTaskList.TaskSummary" %>
<asp:Image ID="imgCategoryIcon" runat="server" />
<b><asp:Label ID="lblSubject" runat="server" /></b>
<br />
Status: <asp:Label ID="lblStatus" runat="server" />
- Last modified <asp:Label ID="lblLastModifiedOn" runat="server" /> by <asp:Label ID="lblLastModifiedBy" runat="server" />
