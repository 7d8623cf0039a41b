/// <summary>
/// Plain data record of a quality, a count and several integer arrays.
/// </summary>
public class FumoInfo
{
	public int Quality;
	public int Count;
	public int[] Reputations;
	public int[] Coins;
	public int[] Proportions;
	public int[] ReturnReputations;
	public int[] Exp;
}
