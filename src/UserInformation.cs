/*
 * Carries one user's ID, name, stored password hash, role flags and notification settings, and
 * ToString returns the username.
 */
namespace QuadeVan.GeneralTaskList
{
	public class UserInformation
	{
		/// <summary>
		/// Defaults are ID 0, empty name and hash, no roles, notifications off and NotifyPeriod 24.
		/// </summary>
		public UserInformation() 
		{
			UserID = 0;
			Username = "";
			PasswordHash = "";
			IsManager = false;
			IsAdministrator = false;
			ShouldNotify = false;
			NotifyPeriod = 24;
		}

		/// <summary>
		/// Leaves both role flags off; the five-argument form sets them.
		/// </summary>
		public UserInformation(int UserID, string Username, string PasswordHash) 
		{
			this.UserID = UserID;
			this.Username = Username;
			this.PasswordHash = PasswordHash;
			IsManager = false;
			IsAdministrator = false;
			ShouldNotify = false;
			NotifyPeriod = 24;
		}

		public UserInformation(int UserID, string Username, string PasswordHash, bool IsManager, bool IsAdministrator) 
		{
			this.UserID = UserID;
			this.Username = Username;
			this.PasswordHash = PasswordHash;
			this.IsManager = IsManager;
			this.IsAdministrator = IsAdministrator;
			ShouldNotify = false;
			NotifyPeriod = 24;
		}

		public string Username;
		public string PasswordHash;
		public int UserID;
		public bool IsManager;
		public bool IsAdministrator;
		public bool ShouldNotify;
		public int NotifyPeriod;
		public override string ToString() 
		{
			return this.Username;
		}
	}
}
