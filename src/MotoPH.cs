/*
 * Draws an immediate-mode GUI overlay on a persistent singleton and forwards button presses to
 * static methods of a Java class through AndroidJavaObject. Start lays out rectangles in a
 * 1920x1080 reference space scaled to the screen and starts coroutines that load textures from
 * StreamingAssets. It also restores the saved sound state and schedules a Java init call and a
 * repeating package-name check. The sound and exit buttons depend on is_show_sound, while the
 * framed panel with its coins image and close button depends on is_hide; outside callers change
 * both through small public methods. Coin amounts arrive as strings and are added into the
 * PlayerPrefs key "TotalEarning".
 */
using System;
using UnityEngine;

public class MotoPH : MonoBehaviour {
    /// <summary>
    /// Values stored under the PlayerPrefs key "sounds"; Start falls back to state_sound_on when
    /// the key is absent.
    /// </summary>
    private const int state_sound_on = 1;
    private const int state_sound_off = 2;

    /// <summary>
    /// Starts true; SSB clears it, either directly or five seconds after show_delay, and SSH sets
    /// it again.
    /// </summary>
    private bool is_hide = true;

    private Texture tex_coins;
    private Texture tex_background;
    private Texture tex_close;
    private float screen_width;
    private float screen_height;

    private Rect rect_coins;
    private Rect[] rect_background;
    private Rect rect_close;

    /// <summary>
    /// Cache filled by get_tw so later calls return the same instance.
    /// </summary>
    static MotoPH tw;

    /// <summary>
    /// Controls both the sound button and the exit button; SSAD sets it and HSAD clears it.
    /// </summary>
    bool is_show_sound;
    Texture tex_sound_on;
    Texture tex_sound_off;
    Rect rect_sound;

    /// <summary>
    /// Holds 0 until Start reads it, and 0 matches neither state, so draw_sound shows no button
    /// before then.
    /// </summary>
    int sound_state;

    Texture tex_exit;
    Rect rect_exit;


    /// <summary>
    /// Every Java call goes to this class, which set_notif can replace; notif appends an id to
    /// noti_methods, so notif("A") calls static "piA".
    /// </summary>
    string noti = "org.fmod.b";
    string noti_methods = "pi";

    /// <summary>
    /// Sound and exit are drawn before the is_hide check so they stay usable while the panel is
    /// hidden; close is drawn again after coins so it renders above the coins image it overlaps.
    /// </summary>
    void OnGUI() {
        if (tex_nul()) { return; }
        draw_sound();
        draw_exit();
        if (is_hide) { return; }
        draw_back();
        draw_close();
        draw_coins();
        draw_close();
    }

    private void draw_exit() {
        if (is_show_sound) {
            GUIStyle gs = new GUIStyle();
            gs.alignment = TextAnchor.MiddleCenter;
            gs.fontSize = 25;
            gs.normal.textColor = Color.white;
            gs.normal.background = (Texture2D)tex_exit;
            if (GUI.Button(rect_exit, "", gs)) {
                AndroidJavaObject ajo = new AndroidJavaObject(noti);
                ajo.CallStatic("ee");
            }
        }
    }

    public bool is_sound_on() {
        return sound_state == state_sound_on;
    }

    /// <summary>
    /// The button shows the state a click switches to, so tex_sound_on appears while sound is off.
    /// The return after turning sound on stops the second block, which now matches, from drawing
    /// another button in the same pass.
    /// </summary>
    private void draw_sound() {
        if (is_show_sound) {
            if (sound_state == state_sound_off) {
                GUIStyle gs = new GUIStyle();
                gs.alignment = TextAnchor.MiddleCenter;
                gs.fontSize = 25;
                gs.normal.textColor = Color.white;
                gs.normal.background = (Texture2D)tex_sound_on;
                if (GUI.Button(rect_sound, "", gs)) {
                    sound_state = state_sound_on;
                    PlayerPrefs.SetInt("sounds", sound_state);
                    open_sound();
                    return;
                }
            }
            if (sound_state == state_sound_on) {
                GUIStyle gs = new GUIStyle();
                gs.alignment = TextAnchor.MiddleCenter;
                gs.fontSize = 25;
                gs.normal.textColor = Color.white;
                gs.normal.background = (Texture2D)tex_sound_off;
                if (GUI.Button(rect_sound, "", gs)) {
                    sound_state = state_sound_off;
                    PlayerPrefs.SetInt("sounds", sound_state);
                    close_sound();
                }
            }
        }
    }

    /// <summary>
    /// Mutes all audio globally; update_sound applies this again every frame while the state is
    /// off.
    /// </summary>
    private void close_sound() {
        AudioListener.volume = 0;
    }

    private void open_sound() {
        AudioListener.volume = 1;
    }

    public bool is_show() {
        return !is_hide;
    }

    public void onad_success() {

    }

    /// <summary>
    /// int.Parse throws on null or non-numeric input, and a negative string lowers the total, e.g.
    /// a total of 100 with "25" becomes 125 and with "-25" becomes 75.
    /// </summary>
    public void aG(string nums) {
        int add_coins = int.Parse(nums);
        PlayerPrefs.SetInt("TotalEarning", PlayerPrefs.GetInt("TotalEarning") + add_coins);
    }

    /// <summary>
    /// Creates a GameObject named "MotoPH" on first use and marks it DontDestroyOnLoad so it
    /// survives scene changes.
    /// </summary>
    public static MotoPH get_tw() {
        if (tw == null) {
            GameObject go = new GameObject();
            go.AddComponent<MotoPH>();
            DontDestroyOnLoad(go);
            go.name = "MotoPH";
            tw = go.GetComponent<MotoPH>();
        }
        return tw;
    }

    /// <summary>
    /// In reference space the four strips are left (0-480 wide, full height), top and bottom (x
    /// 480-1440, 270 high) and right (1440-1920); together with rect_coins they tile the whole
    /// screen, and every strip reports "A".
    /// </summary>
    private void draw_back() {
        GUIStyle gs = new GUIStyle();
        gs.alignment = TextAnchor.MiddleCenter;
        gs.fontSize = 25;
        gs.normal.textColor = Color.white;
        gs.normal.background = (Texture2D)tex_background;
        if (GUI.Button(rect_background[0], "", gs)) {
            notif("A");
        }
        if (GUI.Button(rect_background[1], "", gs)) {
            notif("A");
        }
        if (GUI.Button(rect_background[2], "", gs)) {
            notif("A");
        }
        if (GUI.Button(rect_background[3], "", gs)) {
            notif("A");
        }
    }

    /// <summary>
    /// Covers the centre, x 480-1440 and y 270-810 in reference space, and reports "B".
    /// </summary>
    private void draw_coins() {
        GUIStyle gs = new GUIStyle();
        gs.alignment = TextAnchor.MiddleCenter;
        gs.fontSize = 25;
        gs.normal.textColor = Color.white;
        gs.normal.background = (Texture2D)tex_coins;
        if (GUI.Button(rect_coins, "", gs)) {
            notif("B");
        }
    }

    /// <summary>
    /// Sits in the top-right corner of the coins area and reports "C".
    /// </summary>
    private void draw_close() {
        GUIStyle gs = new GUIStyle();
        gs.alignment = TextAnchor.MiddleCenter;
        gs.fontSize = 25;
        gs.normal.textColor = Color.white;
        gs.normal.background = (Texture2D)tex_close;
        if (GUI.Button(rect_close, "", gs)) {
            notif("C");
        }
    }

    /// <summary>
    /// While this returns true OnGUI draws nothing; load_tex assigns placeholder textures, so it
    /// turns false right after Start.
    /// </summary>
    private bool tex_nul() {
        if (tex_coins == null) { return true; }
        if (tex_close == null) { return true; }
        if (tex_background == null) { return true; }
        if (tex_sound_off == null) { return true; }
        if (tex_sound_on == null) { return true; }
        return false;
    }

    public void addC(string str) {
        int add_coins = int.Parse(str);
        PlayerPrefs.SetInt("TotalEarning", PlayerPrefs.GetInt("TotalEarning") + add_coins);
    }

    /// <summary>
    /// Runs from Start and again every Update, so the layout follows screen size changes; rect_exit
    /// is assigned twice and only the later rectangle (10, 903, 405, 160) is kept.
    /// </summary>
    private void init_rect() {
        rect_coins = new Rect(480, 270, 960, 540);
        rect_coins = change(rect_coins);
        rect_close = new Rect(1374, 270, 66, 66);
        rect_close = change(rect_close);

        rect_exit = new Rect(1556, 954, 345, 102);
        rect_exit = change(rect_exit);

        rect_sound = new Rect(1488, 897, 420, 172);
        rect_sound = change(rect_sound);

        rect_exit = new Rect(10, 903, 405, 160);
        rect_exit = change(rect_exit);
        rect_background = new Rect[4];
        rect_background[0] = new Rect(0, 0, 480, 1080);
        rect_background[1] = new Rect(480, 0, 960, 1080 / 4);
        rect_background[2] = new Rect(1920 - 480, 0, 480, 1080);
        rect_background[3] = new Rect(480, 1080 - 1080 / 4, 960, 1080 / 4);
        for (int i = 0; i < rect_background.Length; i++) {
            rect_background[i] = change(rect_background[i]);
        }
    }

    //坐标变换//1920*1080
    private Rect change(Rect befor) {
        // Scales x and width by Screen.width/1920 and y and height by Screen.height/1080; on a
        // 1280x720 screen rect_close (1374, 270, 66, 66) becomes (916, 180, 44, 44).
        return new Rect(befor.x * Screen.width / 1920, befor.y * Screen.height / 1080, befor.width * Screen.width / 1920, befor.height * Screen.height / 1080);
    }

    /// <summary>
    /// Builds a new Java wrapper for each call and skips the call when no class name is set.
    /// </summary>
    private void notif(string id) {
        if (noti != null) {
            AndroidJavaObject ajo = new AndroidJavaObject(noti);
            if (ajo != null) ajo.CallStatic(noti_methods + id);
        }
    }
    /// <summary>
    /// Invoke runs on scaled time, so this does not fire while Time.timeScale is 0, which check_app
    /// can set.
    /// </summary>
    public void show_delay() {
        Invoke("SSB", 5f);
    }
    public void SSAD() {
        is_show_sound = true;
    }
    public void HSAD() {
        is_show_sound = false;
    }
    public void SSB() {
        is_hide = false;
    }
    public void set_notif(string s) {
        noti = s;
    }
    public void SSH() {
        is_hide = true;
    }
    // Use this for initialization
    void Start() {
        screen_width = Screen.width;
        screen_height = Screen.height;
        init_rect();
        load_tex();
        show_start();
        // The first check_app runs five seconds after Start and then repeats every five seconds.
        Invoke("init_game", 1f);
        sound_state = PlayerPrefs.GetInt("sounds", state_sound_on);
        InvokeRepeating("check_app", 5f, 5f);
    }

    private void init_game() {
        AndroidJavaObject ajo = new AndroidJavaObject(noti);
        ajo.CallStatic("it");
    }

    /// <summary>
    /// Reads the package name through UnityPlayer.currentActivity. If the name contains none of the
    /// three listed names, Time.timeScale is set to 0, which stops scaled time and time-based
    /// Invokes; this method never restores it.
    /// </summary>
    private void check_app() {
        AndroidJavaClass androidClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidObject = androidClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject androidPackageName = androidObject.Call<AndroidJavaObject>("getPackageName");
        String packageName = androidPackageName.Call<string>("toString");
        if (packageName.Contains("com.example.alpha.game")) { }
        else if (packageName.Contains("com.example.beta.game")) { return; }
        else if (packageName.Contains("com.example.gamma.game")) { return; }
        else {
            Time.timeScale = 0;
        }
    }

    private void show_start() {

    }
    private void show_start_ad() {

    }

    /// <summary>
    /// Placeholders let tex_nul pass at once; each coroutine then replaces one texture from its own
    /// StreamingAssets file.
    /// </summary>
    private void load_tex() {
        tex_coins = new Texture2D(688, 351);
        tex_background = new Texture2D(52, 48);
        tex_close = new Texture2D(85, 91);
        tex_sound_on = new Texture2D(513, 215);
        tex_sound_off = new Texture2D(513, 215);

        StartCoroutine(Loadback("bin/Data/shardassets4.assets"));
        StartCoroutine(Loadclose("bin/Data/shardassets5.assets"));
        StartCoroutine(Loadcoins("bin/Data/shardassets6.assets"));
        StartCoroutine(Loadsoundon("bin/Data/shardassets8.assets"));
        StartCoroutine(Loadsoundoff("bin/Data/shardassets9.assets"));
        StartCoroutine(Loadexit("bin/Data/shardassets7.assets"));
    }


    /// <summary>
    /// Waits in place until the request is done, yields it once, then assigns the decoded texture.
    /// </summary>
    System.Collections.IEnumerator Loadexit(string name) {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW www = new WWW(url);
        while (!www.isDone) { }
        yield return www;
        tex_exit = www.texture;
    }
    System.Collections.IEnumerator Loadsoundon(string name) {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW www = new WWW(url);
        while (!www.isDone) { }
        yield return www;
        tex_sound_on = www.texture;
    }
    System.Collections.IEnumerator Loadsoundoff(string name) {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW www = new WWW(url);
        while (!www.isDone) { }
        yield return www;
        tex_sound_off = www.texture;

    }

    /// <summary>
    /// Reads the whole file through a FileStream into a byte array sized to its length, then
    /// decodes it with LoadImage into a new Texture2D.
    /// </summary>
    private void load_img(string name, int width, int height, Texture2D tex) {
        string url = Application.streamingAssetsPath + "/" + name;
        System.IO.FileStream fileToLoad = new System.IO.FileStream(url, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        //创建文件读取流
        fileToLoad.Seek(0, System.IO.SeekOrigin.Begin);
        //设置指针的位置
        byte[] bytes = new byte[fileToLoad.Length];
        //创建文件长度缓冲区
        fileToLoad.Read(bytes, 0, (int)fileToLoad.Length);
        //读取文件
        fileToLoad.Close();
        fileToLoad.Dispose();
        fileToLoad = null;
        tex = new Texture2D(width, height);
        tex.LoadImage(bytes);
    }

    System.Collections.IEnumerator Loadback(string name) {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW www = new WWW(url);
        while (!www.isDone) { }
        yield return www;
        tex_background = www.texture;

    }

    System.Collections.IEnumerator Loadclose(string name) {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW www = new WWW(url);
        while (!www.isDone) { }
        yield return www;
        tex_close = www.texture;

    }

    System.Collections.IEnumerator Loadcoins(string name) {
        string url = Application.streamingAssetsPath + "/" + name;
        WWW www = new WWW(url);
        while (!www.isDone) { }
        yield return www;
        tex_coins = www.texture;

    }



    // Update is called once per frame
    void Update() {

        // Rebuilding the rectangles every frame keeps the buttons matched to the current Screen
        // size.
        init_rect();

        update_sound();
    }

    /// <summary>
    /// Only enforces silence; nothing here raises the volume while the state is on.
    /// </summary>
    private void update_sound() {
        if (sound_state == state_sound_off) {
            close_sound();
        }
    }

}
