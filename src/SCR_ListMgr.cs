/*
 * Arranges items as a looping horizontal carousel that can be dragged, coasts after a quick
 * release and then snaps the item nearest the centre to x 0. Each item's z is its distance from
 * the centre, which drives both hiding far items and sibling order. Drag callbacks shift every
 * item by the pointer's x offset from the drag start, and Update runs coasting and snapping while
 * m_bIsEndDrag is set. InitListItem must run first, since it fills both lists and the spacing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;  

public class SCR_ListMgr : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Number of slots across the width; it must exceed 1, because the spacing divides by it minus
	/// one.
	/// </summary>
	public int _fNum = 5;
    public GameObject _objItem;
	public float _fSpaceZ = 5.0f;
	/// <summary>
	/// Deceleration per second applied to the release speed.
	/// </summary>
	private float m_fAcceleratedSpeed2 = 15000.0f;
	
	private List<SCR_ItemMgr2> m_lstItem = new List<SCR_ItemMgr2>();    
	/// <summary>
	/// The same items as m_lstItem, reordered by z for draw order.
	/// </summary>
	private List<SCR_ItemMgr2> m_lstItemTemp = new List<SCR_ItemMgr2>();   

	private Vector3 m_BeginPos;
    
	private bool m_bIsBeginDrag = true;
	private bool m_bIsEndDrag;
	private float m_fBeginTime;
	private float m_fEndTime;
	private float m_fEndSpeed;
	private float m_fPos;
    private float m_fWidth;

    public void InitListItem(List<GameObject> lstItem)
    {
	    for(int i=0; i< m_lstItem.Count; i++)
		{
			m_lstItem[i].gameObject.SetActive(false);
		}	
		m_lstItem.Clear();
		m_lstItemTemp.Clear();
        
        m_fWidth = gameObject.transform.GetComponent<RectTransform>().rect.width;

        // For example, width 400 and _fNum 5 give spacing 100, so items start at x -200, -100, 0,
        // 100, 200, and so on, with z equal to abs(x).
        m_fPos = m_fWidth / (_fNum - 1);		
	    for(int i=0; i< lstItem.Count; i++)
	    {
            lstItem[i].transform.SetParent(gameObject.transform);

            lstItem[i].transform.localPosition = new Vector3(-m_fWidth / 2 + m_fPos* i, 0, Mathf.Abs(-m_fWidth / 2 + m_fPos * i));

            lstItem[i].transform.localScale = Vector3.one;
			lstItem[i].gameObject.SetActive(true);
			SCR_ItemMgr2 temp;
			if(lstItem[i].GetComponent<SCR_ItemMgr2>() == null)
			{
				temp = lstItem[i].AddComponent<SCR_ItemMgr2>();
			}
			else
			{
				temp = lstItem[i].GetComponent<SCR_ItemMgr2>();
			}
			// The base that every later offset is added to.
			temp.f_fBeginX = lstItem[i].transform.localPosition.x;
			m_lstItem.Add(temp);
			m_lstItemTemp.Add(temp);
		}
		UpdateItemPos();
	}
	
	private void UpdateItemPos(float fAddItemPos = 0)
	{
	    for(int i=0; i< m_lstItem.Count; i++)
	    {
            m_lstItem[i].transform.localPosition = new Vector3(TransPos(m_lstItem[i].f_fBeginX + fAddItemPos), 0, Mathf.Abs(TransPos(m_lstItem[i].f_fBeginX + fAddItemPos)));
			
		// The threshold uses integer division, so with _fNum 5 and spacing 100, items beyond 3 *
		// 100 = 300 from the centre are hidden.
		if(Mathf.Abs(TransPos(m_lstItem[i].f_fBeginX + fAddItemPos)) > (_fNum / 2 +1 )* m_fPos)
		{
			m_lstItem[i].gameObject.SetActive(false);
		}
		else
		{
			m_lstItem[i].gameObject.SetActive(true);
		}
		}
		
		// Requires at least one item.
		SCR_ItemMgr2 temp = m_lstItemTemp[0];
		// A bubble sort puts the largest z first, so nearer items get higher sibling indexes and
		// are drawn on top in the UI.
		for(int j= m_lstItemTemp.Count; j>0; j--)
		{
		    for(int i=0; i< j-1; i++)
		    {
			if(m_lstItemTemp[i].transform.localPosition.z < m_lstItemTemp[i+1].transform.localPosition.z)
			{
				temp = m_lstItemTemp[i];
				m_lstItemTemp[i] = m_lstItemTemp[i+1];
				m_lstItemTemp[i+1] = temp;
			}
		}
		}

        for (int i = 0; i < m_lstItemTemp.Count; i++)
        {
            m_lstItemTemp[i].transform.SetSiblingIndex(i);
        }
    }
    
    /// <summary>
    /// Wraps an x position into the range [-count*spacing/2, count*spacing/2] by whole loop lengths, so
    /// dragged items re-enter from the other side.
    /// </summary>
    private float TransPos(float pos)
    {
		// The loop length is count times spacing; with 5 items and spacing 100 the range is ±250,
		// so 320 becomes -180.
		if(pos > m_lstItem.Count * m_fPos / 2)
		{
			pos -= m_lstItem.Count * m_fPos;
			return TransPos(pos);
		}
		else if(pos < -m_lstItem.Count * m_fPos / 2)
		{
			pos += m_lstItem.Count * m_fPos;
			return TransPos(pos);	
		}
		else
		{
			return pos;
		}
	}
	
	public void OnBeginDrag(PointerEventData eventData)
	{  
		m_bIsEndDrag = false;
        SetDraggedPosition(eventData);
		// Cleared after the first SetDraggedPosition, so the base is captured only once per drag.
		m_bIsBeginDrag = false;
		m_fBeginTime = Time.time;		  
	}

	public void OnDrag(PointerEventData eventData)
	{
        SetDraggedPosition(eventData);
	}
 
	public void OnEndDrag(PointerEventData eventData)
	{
        SetDraggedPosition(eventData);	
		m_bIsBeginDrag = true;
		m_bIsEndDrag = true;
		m_fEndTime = Time.time;
		// A flick under 0.8 s sets the release speed to half the average pointer speed; 300 px in
		// 0.5 s gives 300. Otherwise m_fEndSpeed keeps its earlier value.
		if(m_fEndTime - m_fBeginTime < 0.8f)
		{
			m_fEndSpeed = (eventData.position.x - m_BeginPos.x)/(m_fEndTime - m_fBeginTime) / 2;
		}
	}
	
	private void SetDraggedPosition(PointerEventData eventData)
	{
		// At drag start, records the pointer and each item's current x as the new base.
		if(m_bIsBeginDrag == true)
		{
			m_BeginPos = eventData.position;
			for(int i=0; i< m_lstItem.Count; i++)
			{
				m_lstItem[i].f_fBeginX = m_lstItem[i].gameObject.transform.localPosition.x;
			}
		    UpdateItemPos();				
		}
        // The offset is the total pointer travel since drag start, not the change since the last
        // frame.
        UpdateItemPos(eventData.position.x - m_BeginPos.x);           
	}
	
	void Update()
	{
		if(m_bIsEndDrag == true)
		{		
			// Drags held longer than 1 s skip coasting and go straight to snapping.
			if(m_fEndTime - m_fBeginTime > 1.0f)
			{
			    InitItemPos();
			}			
			else
			{
				if(m_fEndSpeed > 0)
				{
					m_fEndSpeed -= m_fAcceleratedSpeed2*Time.deltaTime;
				}
				else
				{
					m_fEndSpeed += m_fAcceleratedSpeed2 * Time.deltaTime;
				}
				// Snaps once the speed is within one frame's decrement of zero; at dt 0.02 the
				// step is 300, so a speed of 300 stops coasting at once.
				if(m_fEndSpeed <= m_fAcceleratedSpeed2 * Time.deltaTime && m_fEndSpeed >= -m_fAcceleratedSpeed2 * Time.deltaTime)
				{
					InitItemPos();
				}
				else
				{
			        // Rebasing every frame makes speed times dt an increment rather than a total.
			        for(int i =0; i<m_lstItem.Count; i++)
			        {
				        m_lstItem[i].f_fBeginX = m_lstItem[i].transform.localPosition.x;
			        }
				    UpdateItemPos(m_fEndSpeed * Time.deltaTime);
				}
			}
		}
    }
	
	private void InitItemPos()
	{
		// Finds the item with the smallest z, which is the one nearest the centre.
		SCR_ItemMgr2 temp = m_lstItem[0];
		for(int i=1; i<m_lstItem.Count; i++)
		{

            if (temp.gameObject.transform.localPosition.z > m_lstItem[i].gameObject.transform.localPosition.z)
			{
				temp = m_lstItem[i];
			}
		}
        // The shift that would bring that item exactly to x 0.
        float fIndex = -temp.gameObject.transform.localPosition.x;
	    for(int i =0; i<m_lstItem.Count; i++)
	    {
			m_lstItem[i].f_fBeginX = m_lstItem[i].transform.localPosition.x;
	    }
		
		if(temp.gameObject.transform.localPosition.x > 0)
		{
			// Both calls offset from the same base, so the second one overrides the 15-unit step.
			// An item at 40 moves to 25, then 10, then -5, and is then snapped to 0.
			UpdateItemPos(-15);
			if(fIndex >= -8)
			{
            	m_bIsEndDrag = false;
				UpdateItemPos(fIndex);
			}
		}
		else if(temp.gameObject.transform.localPosition.x < 0 )
		{
			UpdateItemPos(15);
			if(fIndex <= 8)
			{
            	m_bIsEndDrag = false;
				UpdateItemPos(fIndex);
			}
		}
		else
		{
        	// An item already at x 0 ends the snapping.
        	m_bIsEndDrag = false;
		}
	}
}
