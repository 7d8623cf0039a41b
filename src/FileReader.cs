using UnityEngine;

/// <summary>
/// 文件读取: a component of the game's entry object (ApplicationEntry adds it). The config files
/// are read by LoginPanel and ApplicationEntry themselves and nothing calls it, so it has
/// nothing to do.
/// </summary>
public class FileReader : MonoBehaviour
{
}
