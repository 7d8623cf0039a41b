/*
 * Sets a draw order at start. UI objects get an overriding Canvas sort order, and other objects
 * set it on every child renderer.
 */
using UnityEngine;


public class UIDepth : MonoBehaviour 
{


	public int order = 0;
	public bool isUI=true;


	void Start () 
	{
		if(isUI)//配置于UI的物体
		{
			Canvas tmpCanvas= GetComponent<Canvas>();
            if (tmpCanvas == null)
            {
                tmpCanvas = gameObject.AddComponent<Canvas>();
            }
            // Without overrideSorting, a nested Canvas keeps its parent's order.
            tmpCanvas.overrideSorting = true;
			tmpCanvas.sortingOrder = order;
		}
		else
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (var item in renderers)
			{
				item.sortingOrder = order;
			}
		}
	}
}
