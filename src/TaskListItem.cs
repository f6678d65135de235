/*
 * Holds one task's fields; both constructors stamp the creation and modification times with the
 * current local time and set StatusValue to 0, and the second constructor also sets ID.
 */
using System;

namespace QuadeVan.GeneralTaskList
{
	public class TaskListItem
	{
		public TaskListItem()
		{
			this.CreatedDate = System.DateTime.Now;
			this.ModifiedDate = System.DateTime.Now;
			StatusValue = 0;
		}

		public TaskListItem(int ID)
		{
			this.ID = ID;
			this.CreatedDate = System.DateTime.Now;
			this.ModifiedDate = System.DateTime.Now;
			StatusValue = 0;
		}

		public DateTime CreatedDate;
		public DateTime ModifiedDate;
		public string Subject;
		public string Body;
		public string CreatedBy;
		public int OwnerUserID;
		public string StatusName;
		public int ID;
		public int StatusValue;
		public int CategoryID;
		public int TaskListID;
	}
}
