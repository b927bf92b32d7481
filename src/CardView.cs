/// <summary>
/// Adds a name to CardData; the inherited Equals still compares the ID alone.
/// </summary>
public class CardView : CardData
{
	#region Public Properties

	public CardView(string id, int foundCount, string name)
		: base(id, foundCount)
	{
		this.Name = name;
	}

	public string Name { get; set; }
	#endregion
}
