/*
 * Lays out the active items of a UI container one after another, stacked downward in Vertical mode
 * or left to right otherwise, and resizes the container's RectTransform to their summed extent.
 * RefreshPos resets the container's anchored position and then runs one of two private layout
 * passes on its SCR_AdaptList. The chat pass adds a gap of 10 after each item and only acts in
 * Vertical mode. Items with a Text component are measured by its preferred size, and all others by
 * their rect.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;  

public class SCR_AdaptList : MonoBehaviour
{
	/// <summary>
	/// Items in layout order; inactive ones are skipped and take up no space.
	/// </summary>
	public List<GameObject> _lstItem = new List<GameObject>();
	public AdaptType _Type;
    private float m_fBeginWidth;
    private float m_fBeginHeight;
	private float m_fWidth;
	private float m_fHeight;

    private float Width;
    private float Height;

    /// <summary>
    /// Content must carry an SCR_AdaptList component, because the layout pass is reached directly
    /// through GetComponent.
    /// </summary>
    public static void RefreshPos(GameObject Content,bool bIsChat = false)
    {
        Content.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        if (bIsChat)
        {
            Content.GetComponent<SCR_AdaptList>().InitPosToChat();
        }
        else
        {
            Content.GetComponent<SCR_AdaptList>().InitPos();
        }
    }
    private void InitPos()
    {
        m_fWidth = 0;
        m_fHeight = 0;
        // Vertical mode: m_fHeight runs downward from 0 and each item sits at the running total,
        // so items 30 and 20 high land at y 0 and -30, ending at -50.
        for (int i = 0; i < _lstItem.Count; i++)
        {
            if (_lstItem[i].activeSelf == false)
            {
                continue;
            }

            if (_Type == AdaptType.Vertical)
            {
                _lstItem[i].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, m_fHeight);
                if (_lstItem[i].GetComponent<Text>() != null)
                {
                    m_fHeight -= _lstItem[i].GetComponent<Text>().preferredHeight;
                }
                else
                {
                    m_fHeight -= _lstItem[i].transform.GetComponent<RectTransform>().rect.height;
                }
            }
            else
            {
                _lstItem[i].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_fWidth, 0);
                if (_lstItem[i].GetComponent<Text>() != null)
                {
                    m_fWidth += _lstItem[i].GetComponent<Text>().preferredWidth;
                }
                else
                {
                    m_fWidth += _lstItem[i].transform.GetComponent<RectTransform>().rect.width;
                }
            }
        }

        // Only one accumulator moves per mode, so the other axis of the size becomes 0. Height is
        // negated because m_fHeight is never positive.
        gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fWidth, -m_fHeight);
    }

    private void InitPosToChat()
    {
        Width = 0;
        Height = 0;
        for (int i = 0; i < _lstItem.Count; i++)
        {
            if (_lstItem[i].activeSelf == false)
            {
                continue;
            }

            if (_Type == AdaptType.Vertical)
            {
                _lstItem[i].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Height);

                // Item 0 is measured by its rect even if it has a Text, and every item adds 10.
                // For example, heights 40 and 25 give positions 0 and -50 and a final height of
                // 85, trailing gap included.
                if (i == 0)
                {
                    Height -= _lstItem[i].transform.GetComponent<RectTransform>().rect.height + 10;
                }
                else if (i > 0 && _lstItem[i].GetComponent<Text>() != null)
                {
                    Height -= _lstItem[i].GetComponent<Text>().preferredHeight + 10;
                }
                else
                {
                    Height -= _lstItem[i].transform.GetComponent<RectTransform>().rect.height + 10;
                }
            }
        }
        // Keeps the container's current width and sets only its height; in any other mode nothing
        // is moved or resized.
        if (_Type == AdaptType.Vertical)
        {
            Width = gameObject.transform.GetComponent<RectTransform>().sizeDelta.x;
            gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, -Height);
        }
    }
}
