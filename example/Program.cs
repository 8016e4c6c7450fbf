// The engine's part: loads the Title scene, then reads one command a line and prints what a
// player would see after it.
//   N [Axis=v ...] [Button ...]   runs N frames with those held, e.g. "30 Horizontal=1", "1 Attack"
//   click METHOD                   presses a UI button: calls that method on the scene's script, runs a frame
//   type TEXT                      types TEXT into the name field of the GameOver scene
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene("Title");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.WriteLine(Command(line));
    }

    // Runs one command and tells what a player would see after it.
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return Status();
        if (words[0] == "click")
        {
            var script = (MonoBehaviour)Object.FindObjectOfType<TitleMenu>() ?? Object.FindObjectOfType<SubmitScoreController>();
            var method = script?.GetType().GetMethod(words.ElementAtOrDefault(1) ?? "");
            if (method == null)
                return "nothing to click: " + line;
            method.Invoke(script, null);
            Engine.Step();
        }
        else if (words[0] == "type")
        {
            SubmitScoreController submit = Object.FindObjectOfType<SubmitScoreController>();
            if (submit != null)
                submit.PlayerName = line.Length > 5 ? line.Substring(5) : "";
        }
        else if (int.TryParse(words[0], out int frames))
        {
            foreach (string word in words.Skip(1))
            {
                string[] axis = word.Split('=');
                if (axis.Length == 2)
                    Input.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                else
                    Input.SetButton(word, true);
            }
            Engine.Step(frames);
            Input.Clear();
        }
        else
            return "unknown command: " + line;
        return Status();
    }

    static string Shown(GameObject go) => go.activeSelf ? "shown" : "hidden";

    public static string Status()
    {
        if (Engine.QuitRequested)
            return "[quit]";
        switch (Engine.Scene)
        {
            case "Title":
                TitleMenu menu = Object.FindObjectOfType<TitleMenu>();
                return $"[Title] scores {Shown(menu.Score)}: {menu.Score.GetComponentInChildren<Text>().text.Trim().Replace("\n", "; ")}";
            case "GameOver":
                SubmitScoreController submit = Object.FindObjectOfType<SubmitScoreController>();
                if (submit == null)
                    return "[GameOver] panel hidden";
                return $"[GameOver] score {submit.score} | {submit.messageBoxText.text.Trim().Replace("\n", "; ")} | button \"{submit.messageBoxButton.GetComponentInChildren<Text>().text}\" | name field {Shown(submit.inputField)}";
            default:
                Player player = Object.FindObjectOfType<Player>();
                string Count(string tag, string name) => GameObject.FindGameObjectsWithTag(tag).Count(g => g.name.StartsWith(name)) + " " + name;
                return string.Format(CultureInfo.InvariantCulture,
                    "[Game] t={0:F1}s life {1} golds {2} | enemies spawned {3}, alive {4}, {5}, {6} | bonuses {7} | tiles {8} | player ({9:F2}, {10:F2}){11}",
                    Time.time, player.GetLife(), GameObject.Find("Hud").GetComponent<Hud>().golds,
                    GameManager.instance.GetComponent<BoardManager>().cptEnemy,
                    Count("Enemy", "Bombinos"), Count("Enemy", "Minouche"), Count("Enemy", "Barilabomb"),
                    GameObject.FindGameObjectsWithTag("Bonus").Length, GameObject.FindGameObjectsWithTag("Ground").Length,
                    player.transform.position.x, player.transform.position.y, GameManager.instance.paused ? " | paused" : "");
        }
    }
}
