/// <summary>
/// Plain record; its hero id array is created with two zeroed slots.
/// </summary>
public class HeroContactInfo
{
    public int iID;
    public string iPropertyId;
    public int iContactLv;
    public string sDesc;
    public string sName;
    public int[] iHeroId = new int[2];
}
