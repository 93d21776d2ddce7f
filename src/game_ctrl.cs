/*
 * Runs one timed round on a 25 by 15 grid: it spawns the cells, scatters colored sprites, and on
 * each click of an empty cell looks outward in four directions for the nearest colored cell. If
 * two or more of those share a color they are cleared, lines and falling pieces are spawned and
 * get_point rises. Otherwise ten seconds come off the timer. The static time and get_point are
 * also read by cell_ctrl and s1_ui_ctrl, and retry resets the same board.
 */
using UnityEngine;
using System.Collections.Generic;

public class game_ctrl : MonoBehaviour
{
    public GameObject linep;
    public GameObject ocell;
    public Sprite[] color;
    public GameObject[] fall;
    public AudioSource music;
    public AudioClip m_btn, m_px, m_po, m_tup;

    /// <summary>
    /// Static fields are initialized before instance fields, so mapx and mapy already hold 25 and
    /// 15 when this array is built.
    /// </summary>
    public GameObject[,] allcell = new GameObject[mapx, mapy];
    public static int mapx = 25;
    public static int mapy = 15;

    /// <summary>
    /// Lets the time-up sound play once per round; Update sets it back to true whenever time is
    /// positive again.
    /// </summary>
    static bool mtup_on = true;
    /// <summary>
    /// Static, so it survives scene reloads; make_map clears it before filling it for each map.
    /// </summary>
    static List<int[]> putpoint = new List<int[]>();
    /// <summary>
    /// Step offsets for right, left, up and down; click_count walks row i in direction i.
    /// </summary>
    static int[,] fourway = new int[,]
        {
            {1,0},
            {-1,0},
            {0,1},
            {0,-1}
        };

    public static int get_point = 0;
    public static float time = 120;

	void Awake ()
    {
        // Cells fill allcell from their own Awake, which Unity runs during Instantiate, so
        // ready_cell must come before make_map.
        ready_cell();
        make_map();
        get_point = 0;
        time = 120f;
    }

    void Update()
    {
        if (time > 0)
        {
            time -= Time.deltaTime;
            mtup_on = true;
        }
        else
        {
            time = 0f;
            if (mtup_on == true)
            {
                music.clip = m_tup;
                music.Play();
                mtup_on = false;
            }
        }
    }

    void ready_cell()
    {
        for (int i = 1; i < mapx + 1; i++)
        {
            for(int j=1; j<mapy + 1; j++)
            {
                Instantiate(ocell, new Vector3(i, j, 0), Quaternion.identity);
            }
        }
    }

    void retry()
    {
        for (int i = 0; i < mapx; i++)
        {
            for (int j = 0; j < mapy; j++)
            {
                allcell[i, j].GetComponent<SpriteRenderer>().sprite = color[0];
            }
        }
        make_map();
        get_point = 0;
        time = 120f;
    }

    void make_map()
    {
        int[] holder = new int[2];

        // Every grid index is a candidate once and each draw removes it, so no cell is picked
        // twice in one map.
        putpoint.Clear();
        for (int i = 0; i < mapx; i++)
        {
            for (int j = 0; j < mapy; j++)
            {
                putpoint.Add(new int[]{ i,j });
            }
        }

        // Ten rounds of two cells per colored sprite give 20 cells of each color; with four
        // colored sprites that is 80 of the 375 cells.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 1; j < color.Length; j++)
            {
                for (int k = 0; k < 2; k++)
                {
                    int r = Random.Range(0, putpoint.Count);
                    holder = putpoint[r];
                    if (allcell[holder[0],holder[1]].GetComponent<SpriteRenderer>().sprite == color[0])
                        allcell[holder[0], holder[1]].GetComponent<SpriteRenderer>().sprite = color[j];
                    else k--;
                    putpoint.RemoveAt(r);
                }
            }
        }
    }

    void click_count(GameObject point)
    {
        bool failed = true;
        int tx = Mathf.RoundToInt(point.transform.position.x - 1);
        int ty = Mathf.RoundToInt(point.transform.position.y - 1);

        int[,] ckpoint = new int[,] 
        {
            {tx,ty},
            {tx,ty},
            {tx,ty},
            {tx,ty}
        };

        int[] arround_one_point_color = new int[color.Length - 1];

        // Each direction steps until it meets a colored cell or the border. ckpoint then holds
        // that cell, or the last empty cell reached, which is the clicked cell itself when it sits
        // on that border. Only colored hits are tallied.
        for (int i = 0; i < 4; i++)
        {
            while (ckpoint[i, 0] + fourway[i, 0] >= 0 && ckpoint[i, 0] + fourway[i, 0] <= mapx - 1
                && ckpoint[i, 1] + fourway[i, 1] >= 0 && ckpoint[i, 1] + fourway[i, 1] <= mapy - 1)
            {
                ckpoint[i, 0] += fourway[i, 0];
                ckpoint[i, 1] += fourway[i, 1];

                if (allcell[ckpoint[i, 0], ckpoint[i, 1]].GetComponent<SpriteRenderer>().sprite != color[0])
                {
                    for (int j = 1; j < color.Length; j++)
                    {
                        if (allcell[ckpoint[i, 0], ckpoint[i, 1]].GetComponent<SpriteRenderer>().sprite == color[j])
                        {
                            arround_one_point_color[j - 1]++;
                            break;
                        }
                    }
                    break;
                }
            }
        }

        // Example: clicking index (4,4) with color 1 at (1,4) to the left and at (4,10) above
        // gives a tally of 2, so both become empty and get_point rises by 2.
        for (int i = 0; i < arround_one_point_color.Length; i++)
        {
            if (arround_one_point_color[i] >= 2)
            {
                failed = false;
                music.clip = m_po;
                music.Play();
                for (int j = 0; j < 4; j++)
                {
                    if (allcell[ckpoint[j, 0], ckpoint[j, 1]].GetComponent<SpriteRenderer>().sprite == color[i + 1])
                    {
                        allcell[ckpoint[j, 0], ckpoint[j, 1]].GetComponent<SpriteRenderer>().sprite = color[0];

                        // drawline works in world coordinates, hence the +1 on both ends.
                        drawline(tx + 1, ty + 1, ckpoint[j, 0] + 1, ckpoint[j, 1] + 1);
                        Instantiate(fall[i], new Vector3(ckpoint[j, 0] + 1, ckpoint[j, 1] + 1, 0), Quaternion.identity);
                        get_point++;
                    }
                }
            } 
        }

        if (failed)
        {
            // Can push time below zero; Update clamps it on the next frame.
            time -= 10;
            music.clip = m_px;
            music.Play();
        }
    }

    void drawline(int sx, int sy, int ex, int ey)
    {
        // Matches found by click_count share a row or column, so lines are straight. Markers go
        // from the start cell up to but not including the end cell.
        if (sx == ex) // 직선
        {
            while (sy != ey)
            {
                Instantiate(linep, new Vector3(sx, sy, 0), Quaternion.identity);
                if (sy > ey) sy--;
                else sy++;
            }
        }
        else
        {
            while (sx != ex)
            {
                Instantiate(linep, new Vector3(sx, sy, 0), Quaternion.identity);
                if (sx > ex) sx--;
                else sx++;
            }
        }
    }

    void music_btn()
    {
        music.clip = m_btn;
        music.Play();
    }
}
