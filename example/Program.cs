using System;

// Unity's player: builds the level, runs its first frame, then plays each typed line and prints the state.
Level level = Level.Build();
Level.Play("");
Console.WriteLine(level.State());
for (string line; (line = Console.ReadLine()) != null;) {
    Console.WriteLine(Level.Play(line) ?? level.State());
}
