// Starts the game at its main menu and plays it by the commands typed, one a line (see README).
using System;

Host.Start();
string line;
while ((line = Console.ReadLine()) != null && Host.Run(line))
{
}
