/*
 * Plays the game through Program.step and Program.screen as a typed session would, then checks the
 * printed screen and the controller's static time and score. Each test reloads the title from the
 * constructor, and most press start and call board to replace the random layout with known tiles,
 * so a click's outcome can be worked out by hand. The expected numbers follow from each step
 * running its frames of 0.05 s: "wait 1" is 21 frames, which is why 119.95 becomes 118.9.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class game_tests
{
    /// <summary>
    /// xUnit builds a new instance per test; reloading the title destroys what the last test left,
    /// but loading leaves Host.quit alone, so it is reset here.
    /// </summary>
    public game_tests()
    {
        Host.quit = false;
        Program.start();
    }

    /// <summary>
    /// Looked up on each use because retry reloads the scene and replaces the controller.
    /// </summary>
    static game_ctrl g => Program.find<game_ctrl>();

    static SpriteRenderer at(int x, int y) => g.allcell[x - 1, y - 1].GetComponent<SpriteRenderer>();

    static int tiles(int k) => g.allcell.Cast<GameObject>().Count(c => c.GetComponent<SpriteRenderer>().sprite == g.color[k]);

    /// <summary>
    /// Coordinates are 1-based like the click command; only sprites change, not the cells' colours.
    /// </summary>
    static void board(params (int x, int y, int k)[] put)
    {
        foreach (var c in g.allcell) c.GetComponent<SpriteRenderer>().sprite = g.color[0];
        foreach (var (x, y, k) in put) at(x, y).sprite = g.color[k];
    }

    static void laid_anew()
    {
        // Ten colours of 20 tiles give 200 tiles on 375 cells; 119.95 is the time after the one
        // frame of the start step.
        for (int k = 1; k <= 10; k++) Assert.Equal(20, tiles(k));
        Assert.Equal(0, game_ctrl.get_point);
        Assert.Equal(119.95, game_ctrl.time, 0.001);
    }

    [Fact]
    public void title_start_loads_the_game()
    {
        Assert.Equal("title: start, exit\n", Program.screen());
        var s = Program.step("start");
        Assert.StartsWith("sound: btn\n", s);
        Assert.DoesNotContain("title", s);
        Assert.NotNull(g);
    }

    [Fact]
    public void exit_quits_on_both_screens()
    {
        Assert.Equal("sound: btn\ntitle: start, exit\nquit\n", Program.step("exit"));
        Host.quit = false;
        Program.step("start");
        var s = Program.step("exit");
        Assert.StartsWith("sound: btn\n", s);
        Assert.EndsWith("\nquit\n", s);
    }

    [Fact]
    public void new_board_has_every_cell_and_twenty_tiles_a_colour()
    {
        Program.step("start");
        // 25 by 15 gives 375 cells; the ocell template is not in Host.objects.
        Assert.Equal(375, Program.count<cell_ctrl>());
        for (int x = 1; x <= 25; x++)
            for (int y = 1; y <= 15; y++)
                Assert.Same(Program.cell(x, y), g.allcell[x - 1, y - 1]);
        laid_anew();
    }

    [Fact]
    public void empty_cells_are_a_checkerboard_and_tiles_plain()
    {
        Program.step("start");
        var c = g.ocell.GetComponent<cell_ctrl>();
        for (int x = 1; x <= 25; x++)
            for (int y = 1; y <= 15; y++)
                Assert.Equal(at(x, y).sprite == g.color[0] && (x + y) % 2 == 0 ? c.another_white : c.n_white, at(x, y).color);
    }

    [Fact]
    public void matching_click_clears_the_pair()
    {
        Program.step("start");
        board((3, 5, 2), (8, 5, 2));
        // Lines cover the click cell once per direction and the cells up to each tile: (5,5),(4,5)
        // left and (5,5),(6,5),(7,5) right give 5.
        Assert.StartsWith("sound: po\n", Program.step("click 5 5"));
        Assert.Equal(2, game_ctrl.get_point);
        Assert.Equal(0, tiles(2));
        Assert.Equal(5, Program.count<line_de>());
        var f = Host.objects.Where(o => o.GetComponent<ochiru>() != null).ToList();
        Assert.Equal(new[] { 3f, 8f }, f.Select(o => o.transform.position.x).OrderBy(x => x));
        Assert.All(f, o => Assert.Same(g.color[2], o.GetComponent<SpriteRenderer>().sprite));
        Assert.All(f, o => Assert.True(o.GetComponent<Rigidbody2D>().force.y > 0));
        Program.step("wait 1");
        Assert.Equal(0, Program.count<line_de>());
        Assert.Equal(2, Program.count<ochiru>());
        Program.step("wait 4");
        Assert.Equal(0, Program.count<ochiru>());
    }

    [Fact]
    public void missed_click_costs_ten_seconds_and_a_tile_click_nothing()
    {
        Program.step("start");
        board((3, 5, 1), (8, 5, 2));
        Assert.StartsWith("sound: px\n", Program.step("click 5 5"));
        // The miss takes 10 s and the step's frame 0.05, so 119.95 becomes 109.9; the tile click
        // costs only its frame.
        Assert.Equal(109.9, game_ctrl.time, 0.001);
        Assert.DoesNotContain("sound", Program.step("click 3 5"));
        Assert.Equal(109.85, game_ctrl.time, 0.001);
        Assert.Equal(1, tiles(1));
    }

    [Fact]
    public void countdown_ends_in_time_up()
    {
        Program.step("start");
        board((3, 5, 1), (8, 5, 1));
        Program.step("wait 1");
        Assert.Equal(118.9, game_ctrl.time, 0.001);
        game_ctrl.time = .01f;
        // The clicks come after time up, so the pair flanking (5,5) is never cleared and tup plays
        // once.
        var s = new[] { "wait 0", "click 5 5", "click 5 5", "click 5 5", "click 5 5" }.Select(Program.step).ToArray();
        Assert.Equal(new[] { "-20", "-10", "0", "10", "10" }, s.Select(l => l.Split("TIME UP at y ")[1].Trim()));
        Assert.Equal(new[] { "sound: tup" }, s.SelectMany(l => l.Split('\n')).Where(l => l.StartsWith("sound")));
        Assert.Equal(0, game_ctrl.time);
        Assert.Equal(2, tiles(1));
    }

    [Fact]
    public void hud_shows_rounded_time_and_score()
    {
        Program.step("start");
        game_ctrl.time = 50.6f;
        game_ctrl.get_point = 7;
        // 50.6 less one frame is 50.55, shown as 51.
        Assert.Contains("\ntime 51  score 7  lines 0  falling 0\n", Program.step("wait 0"));
    }

    [Fact]
    public void retry_lays_a_new_board()
    {
        Program.step("start");
        game_ctrl.get_point = 5;
        game_ctrl.time = .01f;
        Program.step("wait 1");
        var s = Program.step("retry");
        Assert.StartsWith("sound: btn\n", s);
        Assert.DoesNotContain("TIME UP", s);
        laid_anew();
    }

    [Fact]
    public void only_the_nearest_tile_counts_and_every_colour_seen_twice_clears()
    {
        Program.step("start");
        // The first click sees (2,5) and (5,9) in colour 1 and (7,5) and (5,1) in colour 2: 4
        // points, with (9,5) hidden behind (7,5). The second sees three colour-3 tiles and one
        // colour 4, which stays: 3 more.
        board((2, 5, 1), (7, 5, 2), (9, 5, 1), (5, 9, 1), (5, 1, 2), (12, 10, 3), (20, 10, 3), (15, 13, 3), (15, 7, 4));
        Program.step("click 5 5");
        Assert.Equal(4, game_ctrl.get_point);
        Assert.Same(g.color[1], at(9, 5).sprite);
        Assert.Equal(0, tiles(2));
        Program.step("click 15 10");
        Assert.Equal(7, game_ctrl.get_point);
        Assert.Equal(0, tiles(3));
        Assert.Equal(1, tiles(4));
    }

    [Fact]
    public void clicks_at_the_edges_clear_only_what_they_see()
    {
        Program.step("start");
        // Each corner click sees only two directions: (1,9) and (6,1), then (25,3) and (20,15),
        // two a colour.
        board((1, 9, 5), (6, 1, 5), (25, 3, 6), (20, 15, 6));
        Program.step("click 1 1");
        Program.step("click 25 15");
        Assert.Equal(4, game_ctrl.get_point);
    }

    [Fact]
    public void lines_run_from_the_click_up_to_the_cleared_tile()
    {
        Program.step("start");
        board((5, 2, 1), (5, 9, 1));
        Program.step("click 5 5");
        var p = Host.objects.Where(o => o.GetComponent<line_de>() != null).Select(o => o.transform.position).ToList();
        Assert.All(p, v => Assert.Equal(5, v.x));
        Assert.Equal(new float[] { 3, 4, 5, 5, 6, 7, 8 }, p.Select(v => v.y).OrderBy(y => y));
    }

    [Fact]
    public void a_miss_under_ten_seconds_ends_the_time_and_time_up_sounds_once_a_round()
    {
        Program.step("start");
        for (int round = 0; round < 2; round++)
        {
            board();
            game_ctrl.time = 5;
            // With 5 s left the 10 s miss stops at 0, so px and tup sound in one step; the second
            // round shows tup returns after retry.
            Assert.StartsWith("sound: px tup\n", Program.step("click 5 5"));
            Assert.Equal(0, game_ctrl.time);
            Assert.DoesNotContain("sound", Program.step("wait 1"));
            Program.step("retry");
        }
    }
}
