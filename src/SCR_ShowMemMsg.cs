/*
 * A debug overlay that sums the runtime memory of loaded textures, meshes, materials, animation
 * clips and audio clips and shows the totals in a scrolling window. The sums are taken in Start
 * and again on each button press. The button and window appear only while
 * SCR_TestTools.f_bIsShowTestTool is true, and the static flag decides whether the window is open.
 */
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;
using GameLogic.TestTools;

class SCR_ShowMemMsg : MonoBehaviour
{
    public static bool f_bIsOpenMemShow
    {
        get
        {
            return ms_bIsOpenMemShow;
        }
        set
        {
            ms_bIsOpenMemShow = value;
        }
    }
    /// <summary>
    /// Static, so the open state is shared by every instance of this component.
    /// </summary>
    static bool ms_bIsOpenMemShow = false;

    string m_sTexturesStr = string.Empty;
    string m_sMeshesStr = string.Empty;
    string m_sMaterialsStr = string.Empty;
    string m_sAnimationsStr = string.Empty;
    string m_sAudioClipsStr = string.Empty;
    string m_sAllStr = string.Empty;

    private static Vector2 m_scroll;
    Rect windowRect = new Rect(0, 0, Screen.width, Screen.height);
    void Start()
    {
        Init();
    }

    void Init()
    {
        // FindObjectsOfTypeAll also returns loaded assets that are not in the scene, and
        // GetRuntimeMemorySize reports bytes.
        Object[] tObjs1 = Resources.FindObjectsOfTypeAll(typeof(Texture));
        float fTextureMem = 0;
        foreach (Texture tObj in tObjs1)
        {
            fTextureMem += Profiler.GetRuntimeMemorySize(tObj);
        }
        // Bytes are divided by 1024 twice and formatted with two decimals inside the pattern text,
        // so 3145728 bytes shows as 3.00 MB.
        m_sTexturesStr += "\n" + (fTextureMem / 1024f / 1024f).ToString("MEM (Texture): 0.00 MB");


        Object[] tObjs2 = Resources.FindObjectsOfTypeAll(typeof(Mesh));
        float fMeshMem = 0;
        foreach (Mesh tObj in tObjs2)
        {
            fMeshMem += Profiler.GetRuntimeMemorySize(tObj);
        }
        m_sMeshesStr += "\n" + (fMeshMem / 1024f / 1024f).ToString("MEM (Mesh): 0.00 MB");


        Object[] tObjs3 = Resources.FindObjectsOfTypeAll(typeof(Material));
        float fMaterialMem = 0;
        foreach (Material tObj in tObjs3)
        {
            fMaterialMem += Profiler.GetRuntimeMemorySize(tObj);
        }
        m_sMaterialsStr += "\n" + (fMaterialMem / 1024f / 1024f).ToString("MEM (Material): 0.00 MB");

        Object[] tObjs4 = Resources.FindObjectsOfTypeAll(typeof(AnimationClip));
        float fAnimationMem = 0;
        foreach (AnimationClip tObj in tObjs4)
        {
            fAnimationMem += Profiler.GetRuntimeMemorySize(tObj);
        }
        m_sAnimationsStr += "\n" + (fAnimationMem / 1024f / 1024f).ToString("MEM (AnimationClip): 0.00 MB");
        

        Object[] tObjs5 = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
        float fAudioClipMem = 0;
        foreach (AudioClip tObj in tObjs5)
        {
            fAudioClipMem += Profiler.GetRuntimeMemorySize(tObj);
        }
        m_sAudioClipsStr += "\n" + (fAudioClipMem / 1024f / 1024f).ToString("MEM (AudioClip): 0.00 MB");
        // The total adds the five byte sums before converting, so it is not built from the rounded
        // per-type lines.
        float fAllMem = (fTextureMem + fMeshMem + fMaterialMem + fAnimationMem + fAudioClipMem);
        m_sAllStr += "\n" + (fAllMem / 1024f / 1024f).ToString("MEM (All): 0.00 MB");
    }

	void OnGUI()
	{
        if (SCR_TestTools.f_bIsShowTestTool == false)
        {
            return;
        }
        // The button re-measures before flipping the flag, so opening the window shows fresh
        // values.
        if (GUI.Button(new Rect(0, Screen.height / 6, Screen.width / 6, Screen.height / 6), "显示内存信息"))
        {
            Init();
            ms_bIsOpenMemShow = ms_bIsOpenMemShow ? false : true;
        }
        if (ms_bIsOpenMemShow == true)
        {
            // Window id 9 keeps it apart from the texture window, which uses 10; the returned rect
            // is stored back each frame.
            windowRect = GUI.Window(9, windowRect, DoMyWindowemShow, "显示内存信息");
        }
    }

    void DoMyWindowemShow(int num)
    {
        GUIStyle tInfoStyle = new GUIStyle();
        tInfoStyle.normal.background = null;
        tInfoStyle.normal.textColor = new Color(1, 0, 0);
        tInfoStyle.wordWrap = true;
        tInfoStyle.fixedWidth = Screen.width;
        // Font size scales with screen width in integer math: a width of 1920 gives 57.
        tInfoStyle.fontSize = 30 * Screen.width / 1000;
        tInfoStyle.richText = true;
        tInfoStyle.stretchHeight = true;
        m_scroll = GUILayout.BeginScrollView(m_scroll);
        // Setting these on the shared skin widens scrollbars for all later IMGUI drawing too.
        GUI.skin.verticalScrollbar.fixedWidth = 100;
        GUI.skin.verticalScrollbarThumb.fixedWidth = 100;

        GUILayout.Label(m_sTexturesStr, tInfoStyle);
        GUILayout.Label(m_sMeshesStr, tInfoStyle);
        GUILayout.Label(m_sMaterialsStr, tInfoStyle);
        GUILayout.Label(m_sAnimationsStr, tInfoStyle);
        GUILayout.Label(m_sAudioClipsStr, tInfoStyle);
        GUILayout.Label(m_sAllStr, tInfoStyle);
        GUILayout.EndScrollView();
    }
}
