/*
 * Plain record naming a sub-post and holding its post records, in a list that starts empty.
 */
using System.Collections.Generic;

public class HeroSubPostInfo
{
    public int iSubPostId;
    public string sSubPostName;
    public string sDescription;
    public List<HeroGovPostInfo> GovPostInfos = new List<HeroGovPostInfo>();
}
