// The start: does the engine's host part with the stand-in of stubs/ (registers and loads the scene, runs
// the frames) and reads typed commands from standard input in place of the player's keyboard and mouse.
using System;
using Object = UnityEngine.Object;
using System.Globalization;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
SceneManager.Register(0, GameScene.Build);
SceneManager.LoadScene(0);
Host.Frame();
Console.WriteLine("commands: move X Y Z | turn DEGREES | fire SECONDS | interact | r | wait SECONDS | dropdowns A B | click");
Print();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float[] n = words.Skip(1).Select(w => float.TryParse(w, out float v) ? v : float.NaN).ToArray();
    if (words.Length == 0 || n.Any(float.IsNaN))
    {
        Console.WriteLine($"? cannot read \"{line}\"");
        continue;
    }

    Transform player = GameObject.FindGameObjectWithTag("Player").transform;
    switch ((words[0], n.Length))
    {
        case ("move", 3):
            player.position = new Vector3(n[0], n[1], n[2]);
            break;
        case ("turn", 1):
            player.rotation = Quaternion.Euler(0f, n[0], 0f);
            break;
        case ("fire", 1):
            GameScene.Fire.Press();
            Host.Run(n[0]);
            GameScene.Fire.Release();
            break;
        case ("interact", 0):
            GameScene.Interact.Press();
            Host.Frame();
            GameScene.Interact.Release();
            break;
        case ("r", 0):
            Keyboard.current.rKey.Press();
            break;
        case ("wait", 1):
            Host.Run(n[0]);
            break;
        case ("dropdowns", 2):
            TMP_Dropdown[] dropdowns = Object.FindObjectsByType<TMP_Dropdown>();
            dropdowns[0].value = (int)n[0];
            dropdowns[1].value = (int)n[1];
            break;
        case ("click", 0):
            Object.FindAnyObjectByType<DropdownSample>().OnButtonClick();
            break;
        default:
            Console.WriteLine($"? cannot read \"{line}\"");
            continue;
    }

    Host.Run(0.1f);
    Print();
}

// What the screen shows: the active texts, what the crosshair is on, the damage tint, the panels, and
// where the player stands.
static void Print()
{
    string Shows(string name) => Object.FindObjectsByType<GameObject>().Any(g => g.name == name) ? "on" : "off";
    var texts = Object.FindObjectsByType<TMP_Text>().Where(t => t.text != "").Select(t => t.text.Replace("\n", " / "));
    Transform view = Camera.main.transform;
    string aim = Physics.Raycast(view.position, view.forward, out RaycastHit hit, 50f) ? $"{hit.collider.name} at {Vector3.Distance(view.position, hit.point):F1}" : "nothing";
    Console.WriteLine("  screen: " + string.Join(" | ", texts) + " | crosshair on " + aim);
    Console.WriteLine($"  damage overlay {Object.FindAnyObjectByType<Image>().color.a:F2} | death screen {Shows("DeathScreen")} | " +
        $"loading {Shows("LoadingOverlay")} | prompt {Shows("Interaction")} | player {GameObject.FindGameObjectWithTag("Player").transform.position}");
}
