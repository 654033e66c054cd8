using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The unlock rules of SkinTable (bought, achievement, daily hidden) and a skin change.
[Collection("Host")]
public class SkinUnlockTests
{
    static GameObject prefabs;

    // A prefab kept under the inactive holder, as an asset.
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(prefabs.transform);
        return go;
    }

    // Fields are set while the object is inactive, so Awake sees them as Unity's loaded scene does.
    static T Make<T>(string name, System.Action<T> fill) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var c = go.AddComponent<T>();
        fill(c);
        go.SetActive(true);
        return c;
    }

    // GameInfo, two skins and the pools, in the order their Awakes need.
    static void Build()
    {
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var blank = Prefab("Blank");

        Make<GameInfo>("GameInfo", c => c.dontLoadMap = false);
        // Achievement types 3, 7 and 8 count these modes' clears.
        var modes = new GameObject("Modes");
        modes.AddComponent<ClassicManager>();
        modes.AddComponent<SpeedManager>();
        modes.AddComponent<RaceManager>();
        var skins = new List<SkinInfo>();
        for (int i = 1; i <= 2; i++)
        {
            int id = i;
            skins.Add(Make<SkinInfo>("Skin" + id, s =>
            {
                var ball = Prefab("Ball" + id);
                new GameObject("Mark" + id).transform.SetParent(ball.transform);
                s.ball1 = s.ball2 = s.ball3 = s.ball4 = ball;
                s.jumpbox1 = s.jumpbox2 = s.jumpbox3 = s.jumpbox4 = blank;
                s.combo1 = s.combo2 = s.combo3 = s.combo4 = s.comboLR = s.ballLR = blank;
                s.skinNumber = id;
                s.skinName = "Skin" + id;
            }));
        }
        Make<SkinManager>("SkinManager", c => c.list = skins.ToArray());
        Make<ObjectManager>("ObjectManager", c =>
        {
            c.dash = c.fxSplash = c.fxBallGlow = c.fxGlowParticle = c.fxPoint = blank;
            c.wordLR = c.wordObject = c.obstacleLR = c.obstacle = c.avoidArea = blank;
            c.gateLR = c.areaGimmick = c.city = c.coin = blank;
        });
    }

    static SkinTable Row(int key, int type, int value)
    {
        return new SkinTable(key, type, value) { unlockname = "TEST_UNLOCK_{0}" };
    }

    public SkinUnlockTests()
    {
        PlayerPrefs.DeleteAll();
        Host.Echo = false;
        Host.Load(Build);
    }

    [Fact]
    public void BoughtRowUnlocksWhenPaidAndIsNeverAnnounced()
    {
        Assert.True(Row(1, 0, 0).IsUnlocked());

        var row = Row(2, 0, 10);
        Assert.False(row.IsUnlocked());
        Assert.Equal(0f, row.GetAchieveRate());

        row.ConfirmUnlock();
        Assert.True(row.IsUnlocked());
        Assert.Equal(1f, row.GetAchieveRate());
        Assert.False(row.IsNewUnlocked("TEST_SEEN_{0}"));
    }

    [Fact]
    public void AchievementUnlocksAtItsCountAndIsAnnouncedOnce()
    {
        var row = Row(3, 2, 5);
        Assert.Equal("Play 5 games", row.GetDesc());

        PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 4);
        Assert.False(row.IsUnlocked());
        Assert.Equal(4, row.GetAchieveCount());
        Assert.Equal(0.8f, row.GetAchieveRate(), 3);

        PlayerPrefs.SetInt(GameInfo.STAT_PLAYGAMES, 5);
        Assert.True(row.IsUnlocked());
        Assert.True(row.IsNewUnlocked("TEST_UNLOCK_{0}"));

        row.ConfirmUnlock("TEST_UNLOCK_{0}");
        Assert.False(row.IsNewUnlocked("TEST_UNLOCK_{0}"));
        Assert.True(row.IsUnlocked());
    }

    [Fact]
    public void HiddenSkinsUnlockOnTheirPlayDay()
    {
        var skin = SkinManager.Instance;
        Assert.Equal(new List<int> { 9, 10, 11, 12 }, skin.GetHiddenList());
        Assert.Equal(1, skin.GetUnlockedCount());

        PlayerPrefs.SetInt(GameInfo.STAT_PLAYDAYS, 2);
        Assert.True(skin.GetTable(9).IsUnlocked());
        Assert.True(skin.GetTable(10).IsUnlocked());
        Assert.False(skin.GetTable(11).IsUnlocked());
        Assert.Equal(9, skin.GetNewUnlockSkinId());
        Assert.Equal(2, skin.HasNewUnlockSkin());

        skin.ConfirmNewUnlockSkin();
        Assert.Equal(0, skin.HasNewUnlockSkin());
        Assert.Equal(2, PlayerPrefs.GetInt("GAINED_DAILYSKIN", 0));
    }

    [Fact]
    public void SkinChangeIsSavedAndRebuildsThePools()
    {
        var ball = ObjectManager.Instance.GetObject("RedSphere");
        Assert.NotNull(ball.transform.Find("Mark1"));

        SkinManager.Instance.SetSkin(2);
        Host.Step();

        Assert.Equal(2, PlayerPrefs.GetInt("SKINID", 0));
        Assert.Same(SkinManager.Instance.list[1], SkinManager.Instance.curSkinInfo);
        ball = ObjectManager.Instance.GetObject("RedSphere");
        Assert.NotNull(ball.transform.Find("Mark2"));

        // Out-of-range ids leave the skin unchanged.
        SkinManager.Instance.SetSkin(3);
        Assert.Equal(2, SkinManager.Instance.skinId);
    }
}
