/*
 * Carries the settings for one sound play request and wraps the GameObject and AudioSource that
 * play it. SetSoundInfo copies its arguments into the fields; isPause and clip are not set by it.
 */
using UnityEngine;

public class SoundInfo
{
    public int key;//唯一key，声音物体命名依据
    public string path;//声音资源路径
    public int baseId;//动态策划表id
    public float pitch;//音效播放速度
    public float volume;//音效音量
    public bool loop;//音效循环状态
    public float delay;//音效延迟播放时间
    public bool isDestory;//是否起用GC
    public bool isPause;//音效是否暂停
    public GameObjWapper gow;//声音对象，可为空，为空由策划表id命名生成新对象
    public AudioManagerLogic.AudioType audioType;//声音类型，决定添加到的队列
    public AudioClip clip;//预留字段，当前未使用
    public AudioHelper.AudioCallBack callBack;//回调函数


    //创建音效信息
    public void SetSoundInfo(string path, int key, int baseId, AudioHelper.AudioCallBack callback, float volume, bool loop, float delay, bool isdestroy, GameObjWapper gow, AudioManagerLogic.AudioType audioType,float pitch)
    {
        this.path = path;
        this.key = key;
        this.baseId = baseId;
        this.callBack = callback;
        this.volume = volume;
        this.loop = loop;
        this.delay = delay;
        this.isDestory = isdestroy;
        this.audioType = audioType;
        this.gow = gow;
        this.pitch = pitch;
    }
}
/// <summary>
/// Each new wrapper creates a fresh GameObject in the scene; ads, key and pathKey are left for
/// other code to assign.
/// </summary>
public class GameObjWapper
{
    public GameObject go;
    public AudioSource ads;
    public int key;
    public string pathKey;
    public GameObjWapper()
    {
        go = new GameObject();
    }
}
