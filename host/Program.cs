// Loads the first scene and runs the frame loop, driven by standard input a line at a time.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each command advances the game by whole frames of this length, 1/60 s (about 0.0167 s).
    /// "wait 1" is therefore about 60 frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        Engine.LogToConsole = true;
        GameScene.WithStory = true;
        Google.GoogleSignIn.TestAccountEmail = Environment.GetEnvironmentVariable("GOOGLE_ACCOUNT"); // the phone's Google account; unset, sign-in is cancelled
        Scenes.Register();
        Engine.LoadScene(args.Length > 0 ? args[0] : Scenes.First);
        // One frame runs before any input is read, so the loaded scene has started before the
        // first command acts on it.
        Engine.Step(FrameTime);
        string line;
        // The loop ends when the game asks to quit or input runs out (ReadLine gives null at end
        // of stream).
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            if (!Run(line)) Console.WriteLine("unknown command: " + line);
        Engine.Quit();
        return 0;
    }

    // One line of input: a key name holds that key for a frame, "click NAME" clicks a button, "wait SECONDS" runs the game.
    public static bool Run(string line)
    {
        var parts = line.Trim().Split(' ', 2);
        // The number of words a command needs after its name. A line must split into more words
        // than this, so "hold Vertical 1" (3 words) is refused. Key names and unknown words need
        // none.
        int needed = parts[0] switch { "hold" => 3, "send" or "look" => 2, "click" or "type" or "wait" or "scroll" => 1, _ => 0 };
        // Returns true, so a line with a missing argument is not also reported as an unknown
        // command.
        if (line.Trim().Split(' ').Length <= needed) { Console.WriteLine("missing argument: " + line); return true; }
        switch (parts[0])
        {
            // A blank line does nothing and runs no frame.
            case "":
                return true;
            case "click":
                if (!Engine.Click(parts[1])) Console.WriteLine("no button to click: " + parts[1]);
                Engine.Step(FrameTime);
                return true;
            case "type": // "type OBJECT TEXT": the text typed into the input field on the named object, e.g. "type EmailLogin sari@contoh.id"
                var type = parts[1].Split(' ', 2);
                var field = GameObject.Find(type[0])?.GetComponent<TMPro.TMP_InputField>();
                if (field == null) Console.WriteLine("no input field: " + type[0]);
                else field.text = type.Length > 1 ? type[1] : "";
                Engine.Step(FrameTime);
                return true;
            case "wait":
                // Invariant culture, so "0.5" parses the same whatever the machine's locale.
                Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture), FrameTime);
                return true;
            case "hold": // "hold AXIS VALUE SECONDS": an axis held that long, e.g. "hold Vertical 1 2" walks forward 2 s
                var hold = parts[1].Split(' ');
                // The axis is set again before every frame for the whole span. "hold Vertical 1 2"
                // runs about 120 frames (2 / (1/60)).
                for (float t = 0f; t < float.Parse(hold[2], CultureInfo.InvariantCulture); t += FrameTime)
                {
                    Engine.SetAxis(hold[0], float.Parse(hold[1], CultureInfo.InvariantCulture));
                    Engine.Step(FrameTime);
                }
                return true;
            case "send": // "send OBJECT MESSAGE": a message to the named object, as an animation event sends it, e.g. "send PlayerCamera HitEvent"
                var send = parts[1].Split(' ');
                var receiver = GameObject.Find(send[0]);
                if (receiver == null) Console.WriteLine("no object: " + send[0]);
                else receiver.SendMessage(send[1]);
                Engine.Step(FrameTime);
                return true;
            case "look": // "look DX DY": the mouse moves for a frame, turning the view DX degrees right and DY degrees down (sensitivity 1)
                var look = parts[1].Split(' ');
                Engine.SetAxis("Mouse X", float.Parse(look[0], CultureInfo.InvariantCulture));
                // Negated, because Unity's Mouse Y axis is positive upward while a positive DY
                // here turns the view down.
                Engine.SetAxis("Mouse Y", -float.Parse(look[1], CultureInfo.InvariantCulture));
                Engine.Step(FrameTime);
                return true;
            case "scroll":
                Engine.SetAxis("Mouse ScrollWheel", float.Parse(parts[1], CultureInfo.InvariantCulture));
                Engine.Step(FrameTime);
                return true;
        }
        // Case-insensitive, so "space" and "Space" both press Space. A word that is neither a
        // command nor a key is unknown.
        if (!Enum.TryParse(parts[0], true, out KeyCode key)) return false;
        Engine.Press(key);
        Engine.Step(FrameTime);
        return true;
    }
}
