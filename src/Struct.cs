/*
 * Decodes server replies for a tower battle mode into shared static game state and UI panels, and
 * also defines a receive-buffer holder and a short-lived log connection.
 * TowerService.ProcessMessage reads an operation byte and, for most operations, a success flag. It
 * then passes the same ByteBuffer through static helpers that fill ZoneData, RoleData and HeroData
 * before it refreshes panels. Each helper consumes fields in sequence, so the call order must
 * match the reply's field layout exactly. ConnectLog length-prefixes a payload, sends it, closes
 * the socket, and turns a send failure into a message posted to ServiceManager.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

public class TowerService : IService
{
    /// <summary>
    /// Operation codes matched against the first byte of each reply.
    /// </summary>
    private const int COMPLETE = 1;
    private const int AWARD = 2;
    private const int RESET = 3;
	private const int BEGINWAR = 4;	
	private const int SWEEP = 5;
	private const int INIT = 6;
	
    public TowerService()
        : base()
    {

    }

    public override void ProcessMessage(ConnectBase conn, ByteBuffer data)
    {
        // An operation byte matching none of the cases leaves the rest of the buffer unread and
        // changes nothing.
        int eResult = data.readByte();

        bool Result = false;
        switch (eResult)
        {
            case COMPLETE:
                Result = data.readBoolean();
                // A false flag stops processing before any further field is read, so no state or
                // panel is touched.
                if (Result == false)
                {
                    return;
                }

                int KillResult = data.readInt(); //是否击杀敌人  0:是   大于0:否
                int WinResult = data.readInt(); //是否赢        0:是   大于0:否

                // Each call consumes its own block of fields, in this order: tower data, hero
                // data, awards, activities, quests, then one boolean for the PVP red point.
                InitTowerData(data);
                DealHeroData(data);
                DealAwardInfo(data);
                QuestActivity.UpdateAllActivities(data);
                ActivityData.SetActivityState(data);
                QuestPanel.UpdateAllQuests(data);
                ActivityData.SetActiMainActionCount(data);
                PVPPanel.UpdateRedPoint(data.readBoolean());

                TowerCompletePanel.GetInst().ShowInfo((WinResult == 0 ? true : false), // UI显示胜利
                                                                  (KillResult == 0 ? true : false)  ); //UI显示击杀敌人
                break;

            case AWARD:

                Result = data.readBoolean();
                if (Result == false)
                {
                    return;
                }
                int iTowerId = data.readInt();
                // The award state is read even when the tower is unknown, which keeps later reads
                // aligned with the buffer.
                TowerInfo TowerInfo = ZoneData.GetTowerInfo(iTowerId);
                int iAwardState = data.readInt();
                if (TowerInfo != null)
                {
                    TowerInfo.iAwardState = iAwardState;
                }
                RoleService.UpdateRoleInfo(data);

                // The collected award list is reset before this reply's items are gathered into
                // it.
                BattleData.AwardInfoInit();

                List<ItemInfo> VecItemList = new List<ItemInfo>();
                List<int> RepuationList = new List<int>();

                int count = data.readInt();
                // AddItemInfo sorts each entry into the item list or the reputation list. A count
                // of zero or less reads no entries.
                for (int i = 1; i <= count; ++i)
                {
                    ItemService.AddItemInfo(data, VecItemList, null, RepuationList, false);
                }

                // Reputation awards are registered before item awards. Null item entries are
                // skipped.
                for (int i = 1; i <= RepuationList.Count; i++)
                {
                    BattleData.AwardItemFun(ResType.REPUTATION, RepuationList[i - 1]);                  
                }

                for (int i = 1; i <= VecItemList.Count; i++)
                {
                    ItemInfo info = VecItemList[i - 1];
                    if (info != null)
                    {
                        BattleData.AwardItemFun(ResType.ITEM, info.iNewNum,info.iListID);
                    }
                }

                GameAwardPanel.GetInst().ShowInfo(null);
                BattleTowerPanel.GetInst().RefreshTowerInfo();
                
                break;
            case RESET:
                Result = data.readBoolean();
                if (Result == false)
                {
                    return;
                }

                // Award states on the current towers are set to -1 first. If InitTowerData then
                // meets a negative maximum, it keeps this list, so every tower stays at -1.
                ResetTowerState();
                HeroData.ResetServerInfo( false );
                InitTowerData(data);
                BattleTowerPanel.GetInst().ResetInfo();

                break;

			// This operation carries no payload that is read here.
			case BEGINWAR:			
				break;
			case SWEEP:	
				Result = data.readBoolean();
                if (Result == false)
                {
                    return;
                }
				
				int iNeedGoldNum = data.readInt();
				
				// Sets the diamond count to GoldNum minus the sweep cost. For example, 500 and 120
				// give 380.
				RoleResData.SetCount( ResType.DIAMOND, (int)(RoleData.GoldNum - iNeedGoldNum) );
				
				InitTowerData(data);

                BattleData.AwardInfoInit();

                VecItemList = new List<ItemInfo>();
                RepuationList = new List<int>();

                count = data.readInt();
                for (int i = 1; i <= count; ++i)
                {
                    ItemService.AddItemInfo(data, VecItemList, null, RepuationList, false);
                }
                
                for (int i = 1; i <= RepuationList.Count; i++)
                {
                    BattleData.AwardItemFun(ResType.REPUTATION, RepuationList[i - 1]);                  
                }

                for (int i = 1; i <= VecItemList.Count; i++)
                {
                    ItemInfo info = VecItemList[i - 1];
                    if (info != null)
                    {
                        BattleData.AwardItemFun(ResType.ITEM, info.iNewNum,info.iListID);
                    }
                }

                GameAwardPanel.GetInst().ShowInfo(null);
                
				// Unlike AWARD, role info comes after the award items here, so each operation has
				// its own field layout.
				RoleService.UpdateRoleInfo(data);
                QuestActivity.UpdateAllActivities(data);
                ActivityData.SetActivityState(data);
                ActivityData.SetActiMainActionCount( data);

                BattleTowerPanel.GetInst().ReSweepTowerInfo();
							
				break;
			case INIT:

				// INIT has no success flag; the tower record is read directly.
				DealTowerInfo( data );

				BattleTowerPanel.GetInst().ReInitFun();

				break;
        }
    }

    //所有的重置
    public static void ResetTowerState()
    {
        int i = 0;
        // -1 also marks new towers in DealTowerInfo, so it serves as the state for towers without
        // a known award.
        for (i = 0; i < ZoneData.m_TowerArr.Count; ++i)
        {
            TowerInfo info = ZoneData.m_TowerArr[i];
            info.iAwardState = -1;
        }
    }

    public static void InitTowerData(ByteBuffer data)
    {
        RoleData.m_TowerMax = data.readInt();
        // A negative maximum returns before any further read, so the existing tower and robot
        // lists stay unchanged.
        if (RoleData.m_TowerMax < 0)
        {
            return;
        }
        // The list is replaced rather than cleared, so code holding the old list reference keeps
        // the old contents.
        ZoneData.m_TowerArr = new List<TowerInfo>();
        RoleData.m_TowerCount = data.readInt();
        int count = data.readInt();
        for (int i = 0; i < count; ++i)
        {
            TowerInfo Info = new TowerInfo();
			Info.iTowerId = data.readInt();
            Info.iAwardState = data.readInt();
            ZoneData.m_TowerArr.Add(Info);
        }
		
		// The robot block follows: a count, then four ints per robot.
		count = data.readInt();
		ZoneData.m_TowerRobotArr = new List<TowerRobotInfo>();
        for (int i = 0; i < count; ++i)
        {
            TowerRobotInfo Info = new TowerRobotInfo();
            Info.iHeroId = data.readInt();
            Info.iHp = data.readInt();
			Info.iPower = data.readInt();
			Info.iSoliderNum = data.readInt();
            ZoneData.m_TowerRobotArr.Add(Info);
        }
    }

    public static void DealAwardInfo(ByteBuffer data)
    {
        ZoneData.m_TowerAwardArr = new List<ItemInfo>();
        int count = data.readInt();
        for (int i = 1; i <= count; ++i)
        {
            // This four-argument form passes no reputation list.
            ItemService.AddItemInfo(data, ZoneData.m_TowerAwardArr, null, null); 
        }

        count = data.readInt();
        for (int i = 1; i <= count; ++i)
        {
            Debug.Log("获得武将奖励，客户端待处理");
            HeroService.AddHeroInfo(data, false);
        }

        // The box count is the last field of this block.
        SceneInit.m_BoxCount = data.readInt();
        FetterData.InitRedState();
    }

    public static void DealTowerInfo(ByteBuffer data)
    {
        int iTowerID = data.readInt();

        TowerInfo info = ZoneData.GetTowerInfo(iTowerID);
        // An unknown tower is appended with award state -1 before its fields are filled in.
        if (info == null)
        {
            info = new TowerInfo();
            info.iAwardState = -1;
            ZoneData.m_TowerArr.Add(info);
        }
        info.iTowerId = iTowerID;
        info.iRecordPlayerId = data.readInt();
        // A record player id of -1 means no name string follows in the buffer.
        if (info.iRecordPlayerId != -1)
        {
            info.sRecordPlayerName = data.readUTF();
        }
    }
    
    public static void DealHeroData(ByteBuffer data)
    {
        int heroid = data.readInt();
        HeroInfo hero = HeroData.GetHeroInfo(heroid);
        int resHp = data.readInt();
        int power = data.readInt();
        int soliderNum = data.readInt();
        // All four values are read before this check, so the buffer stays aligned even when the
        // hero is unknown.
        if (hero != null)
        {
            hero.fTowerResHp = resHp;
            hero.fTowerPower = power;
            // SoldierCount moves opposite to the hero's change. For example, going from 100 to 70
            // gives between = -30, which adds 30 to SoldierCount.
            int between = soliderNum - hero.iSoliderNum;
            hero.iSoliderNum = soliderNum;
            BatmanPanel.SoldierCount -= between;
        }
    }
}

/// <summary>
/// Holds a fixed 1024-byte receive buffer plus a growable list for collecting received bytes.
/// </summary>
public class StateObject
{
    // Size of receive buffer.  
    public const int bufferSize = 1024;
    // Receive buffer.  
    public byte[] buffer = new byte[bufferSize];
    public List<byte> byteList = new List<byte>();
    public StateObject()
    {

    }
}

public class ConnectLog : ConnectShort
{
    LogCallback m_CallbackFunc;
    public ConnectLog(LogCallback callback)
        : base()
    {
        m_CallbackFunc = callback;
    }

    /// <summary>
    /// Completes the connect, then hands this connection to the callback given at construction.
    /// </summary>
    protected override void ConnectCallback(IAsyncResult ar)
    {
        Socket client = (Socket)ar.AsyncState;
        client.EndConnect(ar);
        m_CallbackFunc(this);
    }

    public override void Send(ByteBuffer data)
    {
        ByteBuffer send = new ByteBuffer();
        // Frames the payload as an int length followed by the payload bytes.
        send.writeInt(data.data.Length);
        send.writeBytes(data.data);
        // Begin sending the data to the remote device.  
        m_Connect.BeginSend(send.data, 0, send.data.Length, 0, new AsyncCallback(SendCallback), m_Connect);
    }

    protected override void SendCallback(IAsyncResult ar)
    {
        try
        {
            // Complete sending the data to the remote device.  
            m_Connect.EndSend(ar);
            // The socket is closed after one send, so each ConnectLog carries one message.
            m_Connect.Close();
        }
        catch (SocketException e)
        {
            // Builds a message of two fixed bytes followed by the socket error code and posts it
            // to ServiceManager, so the failure is handled as a normal message.
            ByteBuffer buffer = new ByteBuffer();
            buffer.writeByte(0);
            buffer.writeByte(4);
            buffer.writeInt(e.ErrorCode);
            ServiceManager.PostMessageShort(this, buffer);
        }
    }
}
