// The start: does the engine's part for the main menu scene. It builds the scene's objects in code,
// runs frames, then reads button ids (0-7, as MainMenuController.OnButtonClick takes them) and prints
// what the menu did: the popup or panel shown, the scene loaded, the sounds played.
using System;
using ObriTro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    private static readonly string[] popups = { "SaveLoadCanvas", "OptionsCanvas", "ShopCanvas", "DLCDownloadCanvas" };

    private static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        go.SetActive(false);
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) StandIn.SetField(component, (string)fields[i], fields[i + 1]);
        go.SetActive(true);
        return component;
    }

    private static MainMenuController menu;
    private static GameObject gallery, extras;

    /// <summary>The main menu scene, as the host builds it when the game starts and whenever a scene loads.</summary>
    private static Text BuildMainMenu()
    {
        gallery = new GameObject("Gallery");
        extras = new GameObject("Extras");
        gallery.SetActive(false);
        extras.SetActive(false);
        GameObject cat = new GameObject("Cat");
        MeshRenderer catBody = cat.AddComponent<MeshRenderer>();
        RunningCatScript runningCat = Add<RunningCatScript>(cat, "m_MeshRenderer", catBody, "m_MoveSpeed", 1f);
        Text version = new GameObject("Version").AddComponent<Text>();
        menu = Add<MainMenuController>(new GameObject("MainMenu"), "m_VersionInfo", version,
            "m_SoundToggle", new GameObject("SoundToggle").AddComponent<Toggle>());
        Add<SceneStarter>(new GameObject("SceneStarter"), "mainMenuController", menu, "m_GalleryPanel", gallery,
            "m_ExtrasPanel", extras, "m_RunningCat", runningCat);
        return version;
    }

    public static void Main()
    {
        // The VN scene is not part of this project: after a scene loads, the player is back at the menu.
        StandIn.SceneLoader = scene =>
        {
            Console.WriteLine("  scene loaded: " + scene);
            BuildMainMenu();
        };
        new GameObject("SaveButton").transform.SetParent(StandIn.Prefab("Popups/SaveLoadCanvas").transform);
        StandIn.Prefab("Popups/OptionsCanvas");
        StandIn.Prefab("Popups/ShopCanvas");
        Add<VNDLCDownloadScript>(StandIn.Prefab("Popups/DLCDownloadCanvas"));

        Text version = BuildMainMenu();
        StandIn.Step(0.02f);
        Console.WriteLine("Main menu " + version.text);
        Console.WriteLine("Buttons: 0 continue, 1 new game, 2 save/load, 3 options, 4 gallery, 5 extras, 6 shop, 7 exit; s toggles the sound.");

        string line;
        while (!StandIn.Quit && (line = Console.ReadLine()) != null)
        {
            int id;
            int played = StandIn.Played.Count;
            bool galleryShown = gallery.activeSelf, extrasShown = extras.activeSelf;
            if (line.Trim() == "s") menu.OnSoundToggleClick();
            else if (int.TryParse(line, out id)) menu.OnButtonClick(id);
            else continue;
            for (int frame = 0; frame < 60; frame++) StandIn.Step(0.02f);
            foreach (string popup in popups)
                if (GameObject.Find(popup + "(Clone)") != null) Console.WriteLine("  popup shown: " + popup);
            Service.Get<PopupService>().CloseAllPopups();
            if (gallery.activeSelf && !galleryShown) Console.WriteLine("  panel shown: Gallery");
            if (extras.activeSelf && !extrasShown) Console.WriteLine("  panel shown: Extras");
            gallery.SetActive(false);
            extras.SetActive(false);
            foreach (string sound in StandIn.Played.GetRange(played, StandIn.Played.Count - played))
                Console.WriteLine("  sound: " + sound);
            if (StandIn.Quit) Console.WriteLine("  quit");
        }
    }
}
