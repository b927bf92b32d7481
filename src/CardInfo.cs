/// <summary>
/// Holds a card's ID and name, both set through the constructor.
/// </summary>
public class CardInfo
{
	#region Public Properties

	public CardInfo(string iD, string name)
	{
		this.ID = iD;
		this.Name = name;
	}

	public string ID { get; set; }

	public string Name { get; set; }
	#endregion
}
