/// <summary>
/// Holds per-achievement flags: Done marks it earned, and Submitted marks a successful platform
/// report. The empty constructor lets a loader set the properties one by one.
/// </summary>
public class PlayerAchievement
{
	public PlayerAchievement
	(
		string iD,
		bool done,
        bool submitted)
	{
		this.ID = iD;
		this.Done = done;
        this.Submitted = submitted;
	}

	public PlayerAchievement()
	{

	}

	#region Public Properties

	public string ID { get; set; }

	public bool Done { get; set; }

	public bool Submitted { get; set; }
	#endregion
}
