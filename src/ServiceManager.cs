/*
 * Hands data from socket threads to the main thread through two queues, messages and actions,
 * behind one lock, and keeps the module-to-IService table. Producers call the Post methods from
 * any thread. MainThreadService takes items with TryGetMessage and TryGetAction and passes message
 * bodies to Dispatch, which looks up the service for the module byte already read. Short and long
 * connections share one message queue, so messages come out in the order they were posted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 网络消息的主线程队列和模块分发
/// 网络线程调用 PostMessageShort/PostMessageLong 把回复排队; MainThreadService 每帧在主线程取出,
/// 读掉模块字节, 把其余部分交给该模块注册的 IService (服务再读子命令字节)
/// </summary>
public static class ServiceManager
{
    private static readonly object m_Lock = new object();
    private static Queue<ServerData> m_Messages = new Queue<ServerData>();
    private static Queue<Action> m_Actions = new Queue<Action>();
    private static Dictionary<int, IService> m_Services = null;

    /// <summary>
    /// 短连接收到的消息; buff 为 null 表示这条连接结束
    /// </summary>
    public static void PostMessageShort(ConnectBase conn, ByteBuffer buff)
    {
        lock (m_Lock)
        {
            // Identical to PostMessageLong except for the true flag given to ServerData.
            m_Messages.Enqueue(new ServerData(conn, buff, true));
        }
    }

    /// <summary>
    /// 长连接收到的消息
    /// </summary>
    public static void PostMessageLong(ConnectBase conn, ByteBuffer buff)
    {
        lock (m_Lock)
        {
            m_Messages.Enqueue(new ServerData(conn, buff, false));
        }
    }

    /// <summary>
    /// 要在主线程执行的动作 (长连接的状态回调)
    /// </summary>
    public static void PostAction(Action action)
    {
        lock (m_Lock)
        {
            m_Actions.Enqueue(action);
        }
    }

    public static bool TryGetMessage(out ServerData data)
    {
        lock (m_Lock)
        {
            if (m_Messages.Count > 0)
            {
                data = m_Messages.Dequeue();
                return true;
            }
        }
        // When the queue is empty, data is a default ServerData.
        data = default(ServerData);
        return false;
    }

    public static Action TryGetAction()
    {
        lock (m_Lock)
        {
            return m_Actions.Count > 0 ? m_Actions.Dequeue() : null;
        }
    }

    /// <summary>
    /// 创建并注册各模块的服务 (每个只创建一次)
    /// </summary>
    public static void Init()
    {
        if (m_Services != null)
        {
            return;
        }
        // Assigned before any registration, because RegisterService calls Init while m_Services is
        // null, so registering first would recurse without end.
        m_Services = new Dictionary<int, IService>();
        RegisterService(ModuleDataFirst.MODULE_PING, new CodeKitService());
        RegisterService(ModuleDataFirst.MODULE_LOGIN, new LoginService());
        RegisterService(ModuleDataFirst.MODULE_GAME_HERO, new HeroService());
        RegisterService(ModuleDataFirst.MODULE_GAME_ROLE, new RoleService());
        RegisterService(ModuleDataFirst.MODULE_GAME_ITEM, new ItemService());
        // One instance serves both the recharge and VIP modules, so any state it keeps is shared
        // by the two.
        IService recharge = new RechargeVipService();
        RegisterService(ModuleDataFirst.MODULE_GAME_RECHARGE, recharge);
        RegisterService(ModuleDataFirst.MODULE_VIP, recharge);
        RegisterService(ModuleDataFirst.MODULE_CHAT, new ChatService());
        RegisterService(ModuleDataFirst.MUDULE_GAME_BATTLE, new BattleService());
        RegisterService(ModuleDataFirst.MODULE_GM_COMMAND, new GMService());
        RegisterService(ModuleDataFirst.MODULE_SHOP, new RoleResourseService());
        RegisterService(ModuleDataFirst.MODULE_MAIL, new MailService());
        RegisterService(ModuleDataFirst.MODULE_PVP, new PVPService());
        RegisterService(ModuleDataFirst.MODULE_EIGHT_FIGURE, new EightFigureService());
        RegisterService(ModuleDataFirst.MODULE_TOWER, new TowerService());
        RegisterService(ModuleDataFirst.MODULE_ACTIVITY, new ActivityService());
        RegisterService(ModuleDataFirst.MODULE_FAMILY, new FamilyService());
        RegisterService(ModuleDataFirst.MODULE_LEGION, new LegionService());
    }

    public static void RegisterService(int module, IService service)
    {
        if (m_Services == null)
        {
            Init();
        }
        // The indexer replaces any earlier service for the module; a RegisterService call made
        // before Init first triggers Init and then overrides that module's default.
        m_Services[module] = service;
    }

    public static IService GetService(int module)
    {
        // The lazy Init lets lookups work even before MainThreadService has woken.
        Init();
        IService service;
        return m_Services.TryGetValue(module, out service) ? service : null;
    }

    /// <summary>
    /// 主线程: 把模块字节 (已读) 之后的部分交给该模块的服务
    /// </summary>
    public static void Dispatch(ConnectBase conn, int module, ByteBuffer buff)
    {
        IService service = GetService(module);
        if (service == null)
        {
            // Modules with no service are logged and their message is dropped.
            Debug.LogWarning("ServiceManager: no service for module " + module);
            return;
        }
        service.ProcessMessage(conn, buff);
    }
}
