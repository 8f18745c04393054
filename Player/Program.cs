// The start: does the part of Unity's scene load that this game needs, then hands over to the frame loop's console.
using System;
using ALRITRA;
using CatGame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // UTF-8 output, so non-ASCII text written to the console reaches it without being
        // replaced.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // The phone's locale.
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
        // Run takes over only once the whole scene exists; Main ends when Run returns.
        BuildScene();
        PlayerConsole.Run(Console.In);
    }

    /// <summary>The scene's objects, in the order Unity would load them.</summary>
    public static void BuildScene()
    {
        // The MainCamera tag is what lets Camera.main find this camera.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var ui = new GameObject("UICanvas");
        ui.AddComponent<RectTransform>();
        ui.AddComponent<Canvas>().worldCamera = camera;
        ui.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        var uiCanvas = ui.AddComponent<UICanvas>();
        // Layer0 to Layer3 go into rootList in that order; Pool is kept inactive, so whatever sits
        // under it is hidden.
        for (int i = 0; i < 4; i++) uiCanvas.rootList.Add(Child(ui, "Layer" + i));
        uiCanvas.pool = Child(ui, "Pool");
        uiCanvas.pool.gameObject.SetActive(false);

        var tp = new GameObject("TPCanvas");
        tp.AddComponent<RectTransform>();
        var tpCanvas = tp.AddComponent<Canvas>();
        tpCanvas.worldCamera = camera;
        // Above the default order 0 that UICanvas keeps, so TPCanvas draws on top of it.
        tpCanvas.sortingOrder = 100;
        tp.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        tp.AddComponent<TPCanvas>();
        var red = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("RedManager"), tp.transform);
        // Instantiate names the copy with a (Clone) suffix; this restores the plain name.
        red.name = "RedManager";

        Singleton<SDKMananger>.instance.Init();
        new GameObject("TPSDK").AddComponent<TPSDK>().autoLogin = true;

        var game = new GameObject("Game");
        // Added while inactive, Game's Awake waits until SetActive(true), by which point its
        // camera is already set.
        game.SetActive(false);
        game.AddComponent<Game>().camera = camera;
        game.SetActive(true);
    }

    static Transform Child(GameObject parent, string name)
    {
        var t = new GameObject(name).AddComponent<RectTransform>();
        // false keeps the new RectTransform's local values instead of adjusting them to hold its
        // world position.
        t.SetParent(parent.transform, false);
        return t;
    }
}
