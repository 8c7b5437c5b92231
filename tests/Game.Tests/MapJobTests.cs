using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapJobTests
{
    static RunData Boot()
    {
        TestGame.Start();
        TestGame.Do("click Canvas/Menu/DemoIntro/OkButton", "click Canvas/Menu/MainMenu/MainButtons/PlayButton",
            "click Canvas/Menu/MainMenu/ClassSelection/TutorialToggle", "click Canvas/Menu/MainMenu/ClassSelection/StartButton");
        return GameManager.Instance.runData;
    }
    static string NodePath(MapNode node) => "Canvas/Map/Nodes/MapNode(Clone)#" + (GameManager.Instance.runData.currentMap.Layers.SelectMany(l => l).ToList().IndexOf(node) + 1);
    static string HandCard(string name)
    {
        var cards = GameHost.Find("Canvas/Battle/Hand/Cards").transform;
        for (int i = 0; i < cards.childCount; i++)
            if (cards.GetChild(i).Find("Name").GetComponent<TMPro.TMP_Text>().text == name)
                return "Canvas/Battle/Hand/Cards/Card(Clone)#" + (i + 1);
        return null;
    }
    static void Log(string name, params string[] s) => File.AppendAllText("/tmp/mj/" + name, string.Join("\n", s) + "\n=====\n");

    [Fact]
    public void ExploreReward()
    {
        var run = Boot();
        run.currentMap.Layers[1][0].Type = NodeType.Reward;
        Log("reward", TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#2"));
        Log("reward", TestGame.Do("click Canvas/RewardsWindow/Panel/Cards/Card(Clone)#1"));
        Log("reward", TestGame.Do("click Canvas/RewardsWindow/Panel/OkButton"));
    }
    [Fact]
    public void ExploreRest()
    {
        var run = Boot();
        run.currentMap.Layers[1][0].Type = NodeType.Rest;
        run.restExtraAction = true;
        run.currentBlood = 50;
        Log("rest", TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#2"));
        Log("rest", TestGame.Do("click Canvas/RestWindow/HealButton"));
        Log("rest", TestGame.Do("click Canvas/RestWindow/UpgradeButton"));
    }
    [Fact]
    public void ExploreShop()
    {
        var run = Boot();
        run.currentMap.Layers[1][0].Type = NodeType.Shop;
        run.bloodShards = 500;
        Log("shop", TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#2"));
        Log("shop", TestGame.Do("click Canvas/ShopWindow/Cards/ShopCardSlot(Clone)#1/Card/Card(Clone)"));
        Log("shop", TestGame.Do("click Canvas/ShopWindow/Cards/ShopCardSlot(Clone)#1/Card/Card(Clone)"));
        Log("shop", TestGame.Do("click Canvas/ShopWindow/RemovalButton"));
    }
    [Fact]
    public void ExploreMenu()
    {
        var run = Boot();
        Log("menu", TestGame.Do("click Canvas/Hud/DeckButton"));
        Log("menu", TestGame.Do("click Canvas/RunMenuButton"));
    }
    [Fact]
    public void ExploreBoss()
    {
        var run = Boot();
        run.currentNode = run.currentMap.Layers[7][0];
        run.currentNode.Visited = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("MapScene");
        Player.RunUntilIdle();
        Log("boss", NodePath(run.currentMap.FinishNode), run.currentMap.Layers.Count.ToString(), TestGame.Do("screen"));
        Log("boss", TestGame.Do("click " + NodePath(run.currentMap.FinishNode), "wait 3"));
        Object.FindFirstObjectByType<BattleUnitManager>().enemies[0].currentBlood = 5;
        string strike = HandCard("Strike");
        Log("boss", TestGame.Do("click " + strike));
        Log("boss", TestGame.Do("click Canvas/Units/Enemies/Ghoul", "wait 3"));
        Log("boss", TestGame.Do("click Canvas/Battle/Rewards/Panel/OkButton", "wait 3"));
        Log("boss", run.currentFloor.ToString(), TestGame.Do("click " + NodePath(run.currentMap.Layers[1][0]), "wait 3"));

    }
}
public class MapJobTmp
{
    [Fact]
    public void NoReload()
    {
        TestGame.Start();
        TestGame.Do("click Canvas/Menu/DemoIntro/OkButton", "click Canvas/Menu/MainMenu/MainButtons/PlayButton",
            "click Canvas/Menu/MainMenu/ClassSelection/TutorialToggle", "click Canvas/Menu/MainMenu/ClassSelection/StartButton");
        var run = GameManager.Instance.runData;
        run.pendingBattlePreset = Resources.Load<BattlePreset>("Presets/Ghoul");
        TestGame.Do("click Canvas/Map/Nodes/MapNode(Clone)#2", "wait 3");
        Object.FindFirstObjectByType<BattleUnitManager>().enemies[0].currentBlood = 5;
        var cards = GameHost.Find("Canvas/Battle/Hand/Cards").transform;
        int i = 0; while (cards.GetChild(i).Find("Name").GetComponent<TMPro.TMP_Text>().text != "Strike") i++;
        TestGame.Do("click Canvas/Battle/Hand/Cards/Card(Clone)#" + (i + 1));
        System.IO.File.WriteAllText("/tmp/mj/noreload", TestGame.Do("click Canvas/Units/Enemies/Ghoul", "wait 3"));
    }
}
