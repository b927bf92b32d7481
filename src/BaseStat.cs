/// <summary>
/// Holds a stat whose Amount is (BaseAmount + Modifier) × Multiplier: modifiers add and multipliers
/// compound, so base 10, modifier +2 and multiplier 1.5 give 18.
/// </summary>
public class BaseStat
{
	public BaseStat(float baseAmount)
	{
		this.BaseAmount = baseAmount;
		this.Modifier = 0;
		this.Multiplier = 1;
	}
	
	public float BaseAmount {get;set;}
	public float Modifier {get;set;}
	public float Multiplier {get;set;}

	public float Amount
	{
		get
		{
			return (this.BaseAmount + this.Modifier) * this.Multiplier;
		}
	}

	public void ChangeModifier(float changeAmount)
	{
		Modifier = Modifier + changeAmount;
	}

	public void ChangeMultiplier(float changeAmount)
	{
		Multiplier = Multiplier * changeAmount;
	}
}
