/// <summary>
/// Pairs a card ID with a found count. Equals compares only IDs, so instances with the same ID but
/// different counts are equal.
/// </summary>
public class CardData
{
	public CardData(string iD, int foundCount)
	{
		this.ID = iD;
		this.FoundCount = foundCount;
	}

	#region Public Properties

	public string ID { get; set; }

	public int FoundCount { get; set; }
	#endregion

	public override bool Equals(object obj)
	{
		if (!(obj is CardData))
			return false;

		return this.ID == ((CardData)obj).ID;
	}
}
