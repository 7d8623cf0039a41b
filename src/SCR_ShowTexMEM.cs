/*
 * A debug overlay listing up to 100 loaded textures by runtime memory, largest first. Each button
 * press rebuilds the static array and flips the static open flag; the button and window appear
 * only while SCR_TestTools.f_bIsShowTestTool is true.
 */
using UnityEngine;
using UnityEngine.Profiling;
using GameLogic.TestTools;

class SCR_ShowTexMEM : MonoBehaviour
{
    /// <summary>
    /// Fixed 100 slots; empty slots are null and are skipped when drawing.
    /// </summary>
    static Object[] ArrTexture = new Object[100];
    static Object[] AllObj = new Object[100];
    static bool bIsOpenTexMEM = false;

    public static bool f_bIsOpenTexMEM
    {
        get
        {
            return bIsOpenTexMEM;
        }
        set
        {
            bIsOpenTexMEM = value;
        }
    }
    private static Vector2 m_scroll;
    Rect windowRect = new Rect(0, 0, Screen.width, Screen.height);
    float m_fWidth = Screen.width / 50;
    float m_fHeigh = Screen.height / 50;
    void DoMyWindow(int num)
    {
        GUIStyle tInfoStyle = new GUIStyle();
        tInfoStyle.normal.background = null;
        tInfoStyle.normal.textColor = new Color(1, 0, 0);
        tInfoStyle.wordWrap = true;
        tInfoStyle.fixedWidth = Screen.width;
        tInfoStyle.fontSize = 30 * Screen.width / 1000;
        tInfoStyle.richText = true;
        tInfoStyle.stretchHeight = true;
        m_scroll = GUILayout.BeginScrollView(m_scroll);
        GUI.skin.verticalScrollbar.fixedWidth = 100;
        GUI.skin.verticalScrollbarThumb.fixedWidth = 100;
        for (int i = 0; i < ArrTexture.Length; i++)
        {
            Object t_temp = ArrTexture[i];
            if (t_temp != null)
            {
                Texture tex = t_temp as Texture;
                float tmp = Profiler.GetRuntimeMemorySize(tex);
                // Each line shows the 1-based slot number, the size in MB with two decimals, and
                // the texture name.
                GUILayout.Label((i + 1) + ": " + (tmp / 1024f / 1024f).ToString("MEM : 0.00 MB") + "  " + tex.name, tInfoStyle);
            }
        }
        GUILayout.EndScrollView();
    }
	void OnGUI()
	{
        if (SCR_TestTools.f_bIsShowTestTool == false)
        {
            return;
        }
        if (GUI.Button(new Rect(0, 0, Screen.width / 6, Screen.height / 6), "显示贴图内存"))
        {
            ShowTextures();
            f_bIsOpenTexMEM = f_bIsOpenTexMEM ? false : true;
        }
        if(bIsOpenTexMEM == true)
        {
            // Window id 10, distinct from the memory window's 9.
            windowRect = GUI.Window(10, windowRect, DoMyWindow, "显示贴图内存");
        }
    }
    void ShowTextures()
    {
        Object[] t = Resources.FindObjectsOfTypeAll(typeof(Texture));
        int nIndex = 0;
        foreach (Texture temp in t)
        {
            // The first 100 textures fill the array directly; after that each new texture replaces
            // the smallest stored one if it is larger.
            if (nIndex < 100)
            {
                ArrTexture[nIndex] = temp;
                nIndex++;
            }
            else
            {
                int j = 0;
                Object t_t = ArrTexture[0];
                // Linear scan for the smallest stored texture, keeping its slot in j.
                for (int q = 1; q < ArrTexture.Length; q++)
                {
                    if (Profiler.GetRuntimeMemorySize(t_t) > Profiler.GetRuntimeMemorySize(ArrTexture[q]))
                    {
                        t_t = ArrTexture[q];
                        j = q;
                    }
                }
                if (Profiler.GetRuntimeMemorySize(temp) > Profiler.GetRuntimeMemorySize(t_t))
                {
                    ArrTexture[j] = temp;
                }
            }
        }
        // Exchange sort into descending size: slot i swaps with any later larger entry, so each
        // pass leaves the largest remaining texture at i. Sizes 2, 5, 3 become 5, 3, 2.
        for (int i = 0; i < ArrTexture.Length; i++)
        {
            Object tb = ArrTexture[i];
            for (int j = i + 1; j < ArrTexture.Length; j++)
            {
                if (Profiler.GetRuntimeMemorySize(tb) < Profiler.GetRuntimeMemorySize(ArrTexture[j]))
                {
                    ArrTexture[i] = ArrTexture[j];
                    ArrTexture[j] = tb;
                    tb = ArrTexture[i];
                }
            }
        }
    }
}
