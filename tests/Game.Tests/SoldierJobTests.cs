using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The soldiers, from the program's start: the soldiers panel (BatmanPanel) opened by the soldiers' drill quest
    /// (link 18) and by the stage's tip (PassInfoPanel.OnTipFun), the soldiers levelled up for coin up to the role
    /// level and refused above it, and soldiers recruited for coin (ExchangeRect).
    /// </summary>
    [Collection("Engine")]
    public class SoldierJobTests
    {
        private const string Soldiers = "UICamera/_uiLayerB/TroopsFirstPanel(Clone)/BatmanPanel";
        private const string Money = "UICamera/_uiLayerC/PlayerMoneyInfo(Clone)/";

        [Fact]
        public void SoldiersOpenFromTheQuestAndTheStageTipLevelUpAndAreRecruited()
        {
            GameServerHost server = new GameServerHost();
            try
            {
                string copy = PlayerRun.CopyAssets(null);
                server.Start(copy);
                // the seed's role at level 5 (PlayerLevel_Common's highest), its soldiers at level 1 and 5000 coin
                string levelUp = "tap LevelUpBtn\nwait 2\n";
                string screen = PlayerRun.Run(copy, PlayerRun.NewSaveFolder(), PlayerRun.Login
                    + "tap _TaskBtn\nwait 1\ntap PRE_QuestItem(Clone)/m_OKBtn#4\nwait 2\nscreen\ntap BatmanPanel/AutoMubing\nwait 1\n"
                    + levelUp + levelUp + levelUp + levelUp + "tap LevelUpBtn\nwait 1\nscreen\ntap MsgBoxPanel/m_ConfirmBtn\nwait 1\n"
                    + "tap MubingBtn\nwait 1\ntap ExchangeRect/OkBtn\nwait 2\nscreen\ntap BatmanPanel/BackBtn\nwait 1\nscreen\n"
                    + "tap _WarBtn\nwait 2\ntap _goItemPrefab(Clone)#1\nwait 2\ntap m_TipPanel\nwait 2\nscreen\nquit\n");
                string[] parts = ("\n" + screen).Split(new[] { "\nUICamera\n" }, StringSplitOptions.None);
                Assert.Equal(6, parts.Length);
                // the drill quest's "go" opens the panel on the first soldier kind (Batman_Common 1's model)
                Assert.Contains(Soldiers + "/ModelPos/1(Clone)\n", parts[1]);
                Assert.Contains(Soldiers + "/LevelUpBtn/Text \"Level up\"", parts[1]);
                // auto-recruit, on by default, is turned off and stays off through the level-ups' refreshes
                Assert.Contains(Soldiers + "/MubingMark\n", parts[1]);
                Assert.DoesNotContain(Soldiers + "/MubingMark\n", parts[2]);
                // levels 1 to 5 cost BatmanLevel_Common's Provisions 100 + 200 + 300 + 400; level 5 reaches the role's
                // and is refused
                Assert.Contains(Money + "m_GoldTxt \"4000\"", parts[2]);
                Assert.Contains("MsgBoxPanel/m_MsgTxt \"Soldiers cannot rise above your role level.\"", parts[2]);
                Assert.Equal(4, server.GetRequestLog().FindAll(r => r == "6/8 10001,1").Count);
                Assert.Equal(5, server.Player.GetInt("BatmanLevel"));
                Assert.Equal(1, server.Player.m_Quests.Find(q => q.m_iId == 2003).m_iState);
                // one soldier recruited at BatmanLevel_Common[5].Consume 50; the dialog closes
                Assert.Contains(server.GetRequestLog(), r => r == "6/16 10001,1");
                Assert.Equal(1, server.Player.GetInt("Soldiers"));
                Assert.Equal(3950, server.Player.GetInt("Coin"));
                Assert.Contains(Money + "m_GoldTxt \"3950\"", parts[3]);
                Assert.DoesNotContain(Soldiers + "/ExchangeRect\n", parts[3]);
                // closed, then opened again by the stage's tip
                Assert.DoesNotContain(Soldiers + "\n", parts[4]);
                Assert.Contains("UICamera/_uiLayerB/PassInfoPanel(Clone)/m_TipPanel\n", parts[5]);
                Assert.Contains(Soldiers + "\n", parts[5]);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
