/*
 * Each grid cell registers itself in the controller's allcell array from its world position. While
 * its sprite is the empty one (color[0]) it tints itself in a checkerboard. Clicks on empty cells
 * go to game_ctrl.click_count while time remains.
 */
using UnityEngine;

public class cell_ctrl : MonoBehaviour
{
    public GameObject gamectrl;
    public Color n_white;
    public Color another_white;

    int cx;
    int cy;

	void Awake ()
    {
        gamectrl = GameObject.FindGameObjectWithTag("ctrl");
        // World positions run from 1 to mapx and from 1 to mapy, so subtracting 1 gives the array
        // index: a cell at (3,7) lands in allcell[2,6].
        cx = Mathf.RoundToInt(transform.position.x) - 1;
        cy = Mathf.RoundToInt(transform.position.y) - 1;
        gamectrl.GetComponent<game_ctrl>().allcell[cx, cy] = this.gameObject;
    }


    void Update()
    {
        // Empty cells alternate tints: when cx and cy have the same parity they get another_white,
        // otherwise n_white, so (0,0) and (1,1) match while (0,1) differs.
        if (gameObject.GetComponent<SpriteRenderer>().sprite == gamectrl.GetComponent<game_ctrl>().color[0])
        {
            if (cy % 2 == 0)
            {
                if (cx % 2 == 0)
                {
                    gameObject.GetComponent<SpriteRenderer>().color = another_white;
                }
                else
                {
                    gameObject.GetComponent<SpriteRenderer>().color = n_white;
                }
            }
            else if (cx % 2 != 0)
            {
                gameObject.GetComponent<SpriteRenderer>().color = another_white;
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().color = n_white;
            }
        }
        else
        {
            // Colored cells always use n_white, so the checkerboard shows only on empty cells.
            gameObject.GetComponent<SpriteRenderer>().color = n_white;
        }

    }

    void OnMouseDown()
    {
        if (gameObject.GetComponent<SpriteRenderer>().sprite == gamectrl.GetComponent<game_ctrl>().color[0] && game_ctrl.time > 0)
        {
            gamectrl.SendMessage("click_count", gameObject);
        }
    }
}
