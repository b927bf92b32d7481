/*
 * Who plays: the server's user ID (-1 for none), the user name and login mode the server knows the user by, the
 * alias shown in the high scores, and whether the server answered at the last check.
 */
public class UserInfo
{
	// A class, not an enum: a user without a login has none (null). Its name is kept in PlayerPrefs and sent
	// to the server, and GetByString gives the same instance back.
	public class LoginMode
	{
		public static readonly LoginMode Manual = new LoginMode("Manual");
		public static readonly LoginMode PlayGames = new LoginMode("PlayGames");
		public static readonly LoginMode GameCenter = new LoginMode("GameCenter");

		private readonly string name;

		private LoginMode(string name)
		{
			this.name = name;
		}

		public static LoginMode GetByString(string name)
		{
			foreach (LoginMode mode in new LoginMode[] { Manual, PlayGames, GameCenter })
			{
				if (mode.name == name)
				{
					return mode;
				}
			}
			return null;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public UserInfo(int userID, string userName, LoginMode mode, string alias, bool isOnline)
	{
		this.UserID = userID;
		this.UserName = userName;
		this.Mode = mode;
		this.Alias = alias;
		this.IsOnline = isOnline;
	}

	public int UserID { get; private set; }

	public string UserName { get; private set; }

	public LoginMode Mode { get; private set; }

	public string Alias { get; private set; }

	public bool IsOnline { get; set; }
}
