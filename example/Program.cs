// Does the engine's part: builds the two scenes, turns typed commands into button presses and
// clicks, runs frames and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Reads one command per line until input ends, the line is "quit", or a command has set
    /// Host.quit, as exit does; Host.quit is tested before ReadLine, so no further line is awaited
    /// after an exit.
    /// </summary>
    public static void Main()
    {
        start();
        Console.Write(screen());
        for (string l; !Host.quit && (l = Console.ReadLine()) != null && l != "quit";)
            Console.Write(step(l));
    }

    public static void start()
    {
        // Builders must be registered before Host.load, which looks the name up in this dictionary
        // and throws on an unknown one.
        Host.scenes["title"] = title;
        Host.scenes["game"] = game;
        Host.load("title");
    }

    public static void title()
    {
        // The title scene is this one object; AudioSource.Play records the clip name in
        // Host.played, which screen prints as the sound line.
        var o = new GameObject();
        var a = o.AddComponent<AudioSource>();
        a.clip = new AudioClip { name = "btn" };
        o.AddComponent<s0_btn_ctrl>().mus = a;
        Host.add(o);
    }

    public static void game()
    {
        var ctrl = new GameObject { tag = "ctrl" };
        var g = ctrl.AddComponent<game_ctrl>();
        // Index 0 is the blank sprite of an empty cell and 1 to 10 are tiles named A to J, which
        // is why screen prints index k as '@' + k.
        g.color = " ABCDEFGHIJ".Select(c => new Sprite { name = c.ToString() }).ToArray();
        // ocell, linep and the fall objects never go through Host.add, so they get no Awake, Start
        // or Update and find and count never see them.
        g.ocell = new GameObject();
        g.ocell.AddComponent<SpriteRenderer>().sprite = g.color[0];
        var c = g.ocell.AddComponent<cell_ctrl>();
        c.n_white = new Color { r = 1, g = 1, b = 1 };
        c.another_white = new Color { r = .9f, g = .9f, b = .9f };
        g.linep = new GameObject();
        g.linep.AddComponent<line_de>();
        g.fall = g.color.Skip(1).Select(s =>
        {
            var f = new GameObject();
            f.AddComponent<SpriteRenderer>().sprite = s;
            f.AddComponent<Rigidbody2D>();
            f.AddComponent<ochiru>();
            return f;
        }).ToArray();
        g.music = ctrl.AddComponent<AudioSource>();
        g.m_btn = new AudioClip { name = "btn" };
        g.m_px = new AudioClip { name = "px" };
        g.m_po = new AudioClip { name = "po" };
        g.m_tup = new AudioClip { name = "tup" };
        var u = new GameObject().AddComponent<s1_ui_ctrl>();
        u.time_text = new GameObject();
        u.time_text.AddComponent<Text>();
        u.score_text = new GameObject();
        u.score_text.AddComponent<Text>();
        u.tup_pic = new GameObject();
        u.tup_pic.transform.position = new Vector3(0, 10, 0);
        u.gamectrl = ctrl;
        Host.add(ctrl, u.gameObject, u.time_text, u.score_text, u.tup_pic);
    }

    public static T find<T>() => Host.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    public static int count<T>() => Host.objects.Count(o => o.GetComponent<T>() != null);

    /// <summary>
    /// Matches by exact float position, so cells must sit on whole-number coordinates; off the
    /// board it gives null and the click does nothing.
    /// </summary>
    public static GameObject cell(int x, int y) => Host.objects.Find(o =>
        o.GetComponent<cell_ctrl>() != null && o.transform.position.x == x && o.transform.position.y == y);

    public static string step(string l)
    {
        var w = l.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var t = find<s0_btn_ctrl>();
        // The title is recognised by its s0_btn_ctrl; any other pairing, such as retry on the
        // title, falls through to the commands below.
        var press = (w.FirstOrDefault(), t != null) switch
        {
            ("start", true) => "btn_start",
            ("exit", true) => "btn_exit",
            ("exit", false) => "s1btn_exit",
            ("retry", false) => "s1btn_retry",
            _ => null
        };
        if (press != null)
            (t ?? (Component)find<s1_ui_ctrl>()).gameObject.SendMessage(press);
        else if (w.Length == 3 && w[0] == "click" && int.TryParse(w[1], out int x) && int.TryParse(w[2], out int y))
            cell(x, y)?.SendMessage("OnMouseDown");
        else if (w.Length == 2 && w[0] == "wait" && double.TryParse(w[1], CultureInfo.InvariantCulture, out double s))
            for (int i = (int)Math.Round(s / .05); i > 0; i--) Host.frame(.05f);
        else
            Console.WriteLine("commands: start, exit, retry, click X Y, wait S, quit");
        // Every command, even an unknown one, advances one 0.05 s frame before the screen is
        // drawn.
        Host.frame(.05f);
        return screen();
    }

    /// <summary>
    /// Drains Host.played, so each sound is reported by one screen only.
    /// </summary>
    public static string screen()
    {
        var s = new StringBuilder();
        if (Host.played.Count > 0) s.AppendLine("sound: " + string.Join(" ", Host.played));
        Host.played.Clear();
        if (find<s0_btn_ctrl>() != null) s.AppendLine("title: start, exit");
        var g = find<game_ctrl>();
        var u = find<s1_ui_ctrl>();
        if (g != null)
        {
            // Rows print from the top down; an empty cell shows ',' when its colour equals
            // another_white and '.' otherwise.
            for (int y = game_ctrl.mapy; y > 0; y--)
            {
                for (int x = 1; x <= game_ctrl.mapx; x++)
                {
                    var c = g.allcell[x - 1, y - 1];
                    var r = c.GetComponent<SpriteRenderer>();
                    int k = Array.IndexOf(g.color, r.sprite);
                    s.Append(k > 0 ? (char)('@' + k) : r.color.Equals(c.GetComponent<cell_ctrl>().another_white) ? ',' : '.');
                }
                s.AppendLine();
            }
            s.Append($"time {u.time_text.GetComponent<Text>().text}  score {u.score_text.GetComponent<Text>().text}");
            s.Append($"  lines {count<line_de>()}  falling {count<ochiru>()}");
            if (u.tup_pic.activeSelf) s.Append($"  TIME UP at y {u.tup_pic.transform.position.y}");
            s.AppendLine();
        }
        if (Host.quit) s.AppendLine("quit");
        return s.ToString();
    }
}
