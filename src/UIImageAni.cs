/*
 * Animates one Image by copying sprites in order from a list of other Images, at m_fps frames per
 * second between a start and an end index. With m_auto set, it plays the whole list from Start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIImageAni : MonoBehaviour
{
    public List<Image> m_spriteList = new List<Image>();
    public bool m_auto;
    Image m_image;

    public int m_startIndex;
    public int m_endIndex = 1;
    public bool m_loop=true;
    public int m_fps = 5;

    bool m_play;
    int m_curIndex;
    float m_delta;

    //播放动画  用m_fps控制速度 1-n f/s  
    public void Play(int start, int end)
    {
        m_startIndex = start;
        m_endIndex = end;
        // Starting one before start means the first tick shows the start sprite.
        m_curIndex = start - 1;
        m_play = true;
    }

    void Start()
    {
        m_image = GetComponent<Image>();
        if (m_auto)
        {
            Play(0, m_spriteList.Count - 1);
        }
    }

    void Update()
    {
        if (m_play == true && m_fps > 0)
        {
            m_delta += Time.deltaTime;
            // Example: m_fps 5 gives 0.2 s per frame. After 0.25 s one frame advances and 0.05 s
            // carries over. At most one frame advances per Update.
            float scale = ((float)1) / m_fps;
            if (scale < m_delta)
            {
                m_delta = scale > 0 ? m_delta - scale : 0;
                m_curIndex++;
                //超过最大数
                if (m_curIndex > m_endIndex || m_curIndex >= m_spriteList.Count)
                {
                    m_curIndex = m_startIndex;
                    // With m_loop false, play stops after wrapping, so the image ends on the start
                    // sprite.
                    m_play = m_loop;
                }
                m_image.sprite = m_spriteList[m_curIndex].sprite;
            }
        }
    }
}
