using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// One test a job of ../shared/JOBS.md, each from a fresh launch, through MotoPH as the game joins it.
public class MotoPHTests {
    readonly MotoPH tw;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own reset and launch.
    /// </summary>
    public MotoPHTests() {
        Engine.reset();
        tw = MotoPH.get_tw();
    }

    /// <summary>
    /// Runs one frame after the message, like a METHOD line in Program, so the following tap's
    /// frame already sees the new state.
    /// </summary>
    void send(string method, string value = "") {
        GameObject.Find("MotoPH").SendMessage(method, value);
        Engine.frame();
    }

    [Fact]
    public void start_makes_one_object_loads_art_and_calls_it_after_a_second() {
        Assert.Same(tw, MotoPH.get_tw());
        Assert.Same(tw, GameObject.Find("MotoPH").GetComponent<MotoPH>());
        // This first frame runs Start on the new component.
        Engine.frame();
        Assert.True(tw.is_sound_on());
        Assert.NotNull(typeof(MotoPH).GetField("tex_exit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tw));
        // At 1/16 s a frame, these 15 frames take Time.time from 0.0625 to 1.0; the last of them
        // starts at 0.9375, so nothing due at 1.0 has run yet.
        Engine.run(0.9f);
        Assert.Empty(AndroidJavaObject.calls);
        Engine.run(0.2f);
        Assert.Equal(new[] { "org.fmod.b.it" }, AndroidJavaObject.calls);
    }

    [Fact]
    public void sound_button_turns_sound_off_and_on_and_only_while_shown() {
        // A tap before SSAD must change nothing.
        Engine.click(1600, 950);
        Assert.True(tw.is_sound_on());
        send("SSAD");
        Engine.click(1600, 950);
        Assert.False(tw.is_sound_on());
        Assert.Equal(2, PlayerPrefs.GetInt("sounds"));
        // Volume is raised by hand so the next frame can show the mute being applied again.
        AudioListener.volume = 1;
        Engine.frame();
        Assert.Equal(0, AudioListener.volume);
        Engine.click(1600, 950);
        Assert.True(tw.is_sound_on());
        Assert.Equal(1, PlayerPrefs.GetInt("sounds"));
        Assert.Equal(1, AudioListener.volume);
        send("HSAD");
        Engine.click(1600, 950);
        Assert.True(tw.is_sound_on());
        // A restart after a mute: the objects go, PlayerPrefs stay.
        Engine.reset();
        // Engine.reset also clears PlayerPrefs.values, so the saved mute is put back by hand
        // before the new launch.
        PlayerPrefs.SetInt("sounds", 2);
        MotoPH restarted = MotoPH.get_tw();
        Engine.frame();
        Assert.False(restarted.is_sound_on());
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void exit_button_calls_ee_only_while_shown() {
        Engine.click(200, 1000);
        send("SSAD");
        send("HSAD");
        Engine.click(200, 1000);
        Assert.DoesNotContain("org.fmod.b.ee", AndroidJavaObject.calls);
        send("SSAD");
        Engine.click(200, 1000);
        Assert.Contains("org.fmod.b.ee", AndroidJavaObject.calls);
    }

    [Fact]
    public void coins_panel_answers_taps_only_while_shown() {
        Engine.click(960, 540);
        Assert.False(tw.is_show());
        Assert.Empty(AndroidJavaObject.calls);
        send("SSB");
        Assert.True(tw.is_show());
        // Three taps at 1920x1080, each expected to hit a different button.
        Engine.click(100, 100);
        Engine.click(960, 540);
        Engine.click(1400, 300);
        Assert.Equal(new[] { "org.fmod.b.piA", "org.fmod.b.piB", "org.fmod.b.piC" }, AndroidJavaObject.calls);
        send("SSH");
        Assert.False(tw.is_show());
        Engine.click(960, 540);
        Assert.Equal(3, AndroidJavaObject.calls.Count);
    }

    [Fact]
    public void show_delay_shows_the_panel_five_seconds_later() {
        // Called without send, so no frame runs; run(4.9) gives 79 frames, ending at 4.9375 s, and
        // run(0.2) four more.
        GameObject.Find("MotoPH").SendMessage("show_delay", "");
        Engine.run(4.9f);
        Assert.False(tw.is_show());
        Engine.run(0.2f);
        Assert.True(tw.is_show());
    }

    [Fact]
    public void coin_grants_add_to_total_earning_and_no_number_changes_nothing() {
        send("aG", "50");
        send("addC", "7");
        Assert.Equal(57, PlayerPrefs.GetInt("TotalEarning"));
        // Called directly, not through Engine.send, so the FormatException reaches the test
        // instead of being logged.
        Assert.Throws<FormatException>(() => tw.aG("abc"));
        Assert.Throws<FormatException>(() => tw.addC("abc"));
        Assert.Equal(57, PlayerPrefs.GetInt("TotalEarning"));
    }

    [Fact]
    public void set_notif_sends_later_java_calls_to_the_named_class() {
        send("set_notif", "com.example.Bridge");
        send("SSAD");
        send("SSB");
        Engine.click(200, 1000);
        Engine.click(960, 540);
        Assert.Equal(new[] { "com.example.Bridge.ee", "com.example.Bridge.piB" }, AndroidJavaObject.calls);
    }

    [Fact]
    public void package_check_freezes_the_game_at_five_seconds_and_stops_invokes() {
        Engine.run(4.9f);
        Assert.Equal(1, Time.timeScale);
        // With timeScale 0, Time.time stops, so no Invoke falls due again, but taps still reach
        // the buttons.
        Engine.run(0.2f);
        Assert.Equal(0, Time.timeScale);
        send("show_delay");
        Engine.run(10);
        Assert.False(tw.is_show());
        send("SSB");
        Engine.click(960, 540);
        Assert.Contains("org.fmod.b.piB", AndroidJavaObject.calls);
    }

    [Fact]
    public void layout_follows_the_screen_size_each_frame() {
        send("SSAD");
        send("SSB");
        // At half the screen size, the taps below are the earlier ones halved.
        Screen.width = 960;
        Screen.height = 540;
        Engine.click(800, 475);
        Assert.False(tw.is_sound_on());
        Engine.click(50, 50);
        Engine.click(480, 270);
        Engine.click(700, 150);
        Assert.Equal(new[] { "org.fmod.b.piA", "org.fmod.b.piB", "org.fmod.b.piC" }, AndroidJavaObject.calls);
    }
}
