using UnityEngine;

/// <summary>
/// 英雄性格
/// </summary>
public class HeroCharacterInfo : System.Object
{
}
