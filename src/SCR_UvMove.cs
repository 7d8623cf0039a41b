using UnityEngine;
using DG.Tweening;

/// <summary>
/// Scrolls the first material's main texture offset by the given speed per second on each axis.
/// </summary>
public class SCR_UvMove : MonoBehaviour
{
    public float x1speed;
    public float y1speed;
    private Vector2 v1;
	// Use this for initialization
    void Start()
    {
        v1 = Vector2.zero;
	}
	
	// Update is called once per frame
    void Update()
    {

        v1.x += Time.deltaTime * x1speed;
        v1.y += Time.deltaTime * y1speed;
        GetComponent<Renderer>().materials[0].mainTextureOffset = v1;
    }
}
