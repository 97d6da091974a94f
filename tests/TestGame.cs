using System;
using System.IO;
using MyLife;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Game scene for tests, entered once per test run through the start scene (Panel's registry
/// allows one load per process), and the console player's view of it.
/// </summary>
public static class TestGame
{
    private static bool s_Loaded;

    /// <summary>Saves go to a fresh temp folder; then the start scene's button enters the game.</summary>
    public static void Load()
    {
        if (s_Loaded)
        {
            return;
        }
        s_Loaded = true;
        string data = Path.Combine(Path.GetTempPath(), "MyLifeTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("MYLIFE_DATA", data);
        Scenes.Register();
        SceneManager.LoadScene("Start");
        ConsolePlayer.Click("进入游戏");
        Engine.RunUntilIdle();
    }

    /// <summary>Closes every dialog and panel, then ends the life and starts a new one.</summary>
    public static void FreshLife()
    {
        Load();
        var dialog = Dialog.Instance();
        dialog.List.Clear();
        dialog.DialogObj = null;
        foreach (Transform open in GameCanvas.Instance().DialogContainer)
        {
            UnityEngine.Object.Destroy(open.gameObject);
        }
        // Panels inside the occupation panel first: HideAllPanel skips those whose parent is hidden.
        var occupation = MonoSingleton<Status>.Instance().Occupation;
        occupation.JobPanel.gameObject.SetActive(false);
        occupation.EducationPanel.gameObject.SetActive(false);
        UnityEngine.Object.FindObjectOfType<MilitaryPanel>(true).gameObject.SetActive(false);
        Panel.HideAllPanel();
        Rank.Instance().GetComponent<EasyTween>().rectTransform.gameObject.SetActive(false);
        GameCanvas.Instance().BlinkCanvas.SetActive(false);
        UserInfo.Instance.EndLife();
        UserInfo.Instance.NewLife();
        UserInfo.Instance.UpdateAllProperty();
        Engine.RunUntilIdle();
    }

    public static string Screen()
    {
        return ConsolePlayer.Screen();
    }

    public static void Click(string label)
    {
        ConsolePlayer.Click(label);
    }
}
