// The start: loads the level with the menu's choices from the arguments, then runs one typed command a
// line from standard input and prints what a player would see and hear after each.
using System;

int rounds = 2, firstHider = 1;
var difficulty = Constants.Difficulties.Medium;
string playerOneSprite = "CharacterOne", playerTwoSprite = "CharacterTwo";
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--rounds": rounds = int.Parse(args[i + 1]); break;
        case "--difficulty": difficulty = Enum.Parse<Constants.Difficulties>(args[i + 1], true); break;
        case "--hider": firstHider = int.Parse(args[i + 1]); break;
        case "--p1": playerOneSprite = args[i + 1]; break;
        case "--p2": playerTwoSprite = args[i + 1]; break;
        default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
    }
}

var level = Level.Load(rounds, difficulty, firstHider, playerOneSprite, playerTwoSprite);
Console.WriteLine(level.Describe());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine($"> {line}");
    Console.WriteLine(level.Run(line) ? level.Describe() : "? commands: left|right|up|down|pad-left|pad-right|pad-up|pad-down[+...] [N], wait [N], press Submit|Interact|Hint|Pause, controller on|off");
}
return 0;
