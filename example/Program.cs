// The start: loads the scene, then runs one typed command a line and prints the status after each.
using System;

Scene scene = Scene.Load();
Console.WriteLine("Commands: wait S, move X Y, look X Y, scheme Keyboard&Mouse|Gamepad, attack, secondary, utility, special, sleep, upgrade, fool, quit");
Console.WriteLine(scene.Status());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
    Console.WriteLine(scene.Do(line));
