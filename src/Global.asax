<%@ Application Inherits="QuadeVan.GeneralTaskList.Global" %>
