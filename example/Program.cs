// The start: registers the two scenes, opens the sign-in scene and answers typed commands, one a
// line, until quit or the end of input. Settings: --server URL (or SIGNIN_SERVER) for the sign-in
// server's loopback address, --prefs FILE (or PLAYERPREFS_FILE) for the PlayerPrefs file.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
string server = Environment.GetEnvironmentVariable("SIGNIN_SERVER") ?? "http://127.0.0.1:5080";
PlayerPrefs.path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "game.prefs.json";
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--server") server = args[i + 1];
    else if (args[i] == "--prefs") PlayerPrefs.path = args[i + 1];
}

AppScene.Register(server);
SceneManager.Open(0);
var host = new Host();
host.Frame();
Console.WriteLine(Host.Help);
Console.WriteLine(host.Show());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine(host.Execute(line));
}
