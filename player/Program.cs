using System;
using AltaVex.Player;

// The host: loads the game's scene, then reads one command a line until `quit` or the end of input.
var player = new Player();
Console.Write(player.StartLog);
Console.WriteLine("AltaVex player ready: type a command (show, point, click, key, ui, choose, type, ...), quit to stop.");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.Write(player.Execute(line));
}
