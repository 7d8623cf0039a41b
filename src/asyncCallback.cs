using UnityEngine;

/// <summary>
/// Called with the object an asynchronous prefab load has created (CSPrefabMgr).
/// </summary>
public delegate void asyncCallback(GameObject go);
