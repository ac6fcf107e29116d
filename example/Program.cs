// The start: does the host's part for MotoPH on the engine stand-in in stubs/UnityEngine.
// Each line of standard input is `wait S` (S seconds of frames), `click X Y` (a tap in the
// next frame) or `METHOD [ARG]` (a message from the Java side, then one frame).
using System;
using System.Linq;
using UnityEngine;

MotoPH tw = MotoPH.get_tw();
string line;
while ((line = Console.ReadLine()) != null) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) { continue; }
    int seen = AndroidJavaObject.calls.Count;
    if (words[0] == "wait") {
        Engine.run(float.Parse(words[1]));
    } else if (words[0] == "click") {
        Engine.click(float.Parse(words[1]), float.Parse(words[2]));
    } else {
        GameObject.Find("MotoPH").SendMessage(words[0], words.Length > 1 ? words[1] : "");
        Engine.frame();
    }
    AndroidJavaObject.calls.Skip(seen).ToList().ForEach(Console.WriteLine);
    Console.WriteLine($"is_show {tw.is_show()}, is_sound_on {tw.is_sound_on()}, volume {AudioListener.volume}, TotalEarning {PlayerPrefs.GetInt("TotalEarning")}, timeScale {Time.timeScale}");
}
