/*
 * Keeps a static instance set in Awake, hides its parent object at startup, and lets SetRect show
 * or hide that parent later.
 */
using UnityEngine;
using GameLogic;

public class BatmanMask : MonoBehaviour {
    GameObject _parent;
    BoxCollider _box;
    static BatmanMask _inst;
    public static BatmanMask GetInst()
    {
        return _inst;
    }

    void Awake()
    {
        _inst = this;
        _parent = transform.parent.gameObject;
        _box = GetComponent<BoxCollider>();
        _parent.SetActive(false);
    }
    void Start()
    {
    }
    public void SetRect(bool isShow)
    {
        _parent.SetActive(isShow);
    }
}
