using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

/// The generated menus (issue 14): built from ButtonsDefinitions inside the Director scene's pause holder, driven
/// by keys through HardInputManager and the EventSystem, stepped by the frame loop.
public class MenuTests : FrameTest
{
    ButtonsDefinition subDef;
    GameObject subMenu;

    /// First page: "选项" opens a sub-menu (a slider row and a return button), "继续游戏" is the hidden-without-saves
    /// continue button, "教学" opens the confirm dialog for the teaching level.
    Director PauseScene(params ButtonsDefinition.ButtonInfo[] extra)
    {
        subMenu = InterfacePrefab("SubMenu");
        subDef = Definition(Info("主音量", SliderPrefab("MasterVolume", typeof(MasterVolumeSlider))),
                            Info("返回", ButtonPrefab("ReturnButton", typeof(ReturnInterface))));
        var first = Definition(new[]
        {
            Info("选项", ButtonPrefab("OpenInterfaceButton", typeof(OpenInterface)), subMenu, subDef, description: "调整选项"),
            Info("继续游戏", ButtonPrefab("MainMenuContinueButton", typeof(OpenInterface))),
        }.Concat(extra).ToArray());
        return LoadDirector(MenuCanvasPrefab(first));
    }

    static Transform Page => Find("MenuCanvas").Find("首页");
    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    static void OpenPause(Director d)
    {
        d.gameUI.enabled = true;
        Press(StartKey);
    }

    [Fact]
    public void TheFirstPageIsBuiltFromItsDefinitionAndFocusesItsFirstButton()
    {
        var d = PauseScene();
        OpenPause(d);
        Engine.Step(5);

        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n---\n", Engine.Exceptions));
        Assert.Equal(0, Time.timeScale);
        var names = Page.Cast<Transform>().Select(t => t.name).ToArray();
        Assert.Equal(new[] { "选项", "继续游戏" }, names);
        Assert.False(Page.Find("继续游戏").gameObject.activeSelf);
        Assert.Equal("选项", Page.Find("选项/ButtonName").GetComponent<Text>().text);
        Assert.Equal("选项", Selected.name);
        Assert.Empty(Engine.Exceptions);
    }
}
