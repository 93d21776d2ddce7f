/*
 * Copies game_ctrl's static time and score into two UI texts every frame and shows a time-up
 * picture once time reaches zero. Its button handlers reach game_ctrl through SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class s1_ui_ctrl : MonoBehaviour
{
    public GameObject time_text;
    public GameObject score_text;
    public GameObject gamectrl;
    public GameObject tup_pic;
    float tup_ty;
    float tup_fy = -30f;

    void Awake()
    {
        // The picture's placed height becomes the target it slides back up to.
        tup_ty = tup_pic.transform.position.y;
    }

    void Update()
    {
        time_text.GetComponent<Text>().text = Mathf.RoundToInt(game_ctrl.time).ToString();
        score_text.GetComponent<Text>().text = game_ctrl.get_point.ToString();

        if (game_ctrl.time <= 0)
        {
            tup_pic.SetActive(true);
            // Rises 10 units a frame from y -30 and stops once it reaches or passes the target.
            if(tup_pic.transform.position.y < tup_ty)
                tup_pic.transform.Translate(0, 10f, 0);
        }
        else
        {
            tup_pic.transform.position = new Vector3(tup_pic.transform.position.x, tup_fy, tup_pic.transform.position.z);
            tup_pic.SetActive(false);
        }
    }

    void s1btn_exit()
    {
        gamectrl.SendMessage("music_btn");
        Application.Quit();
    }

    void s1btn_retry()
    {
        gamectrl.SendMessage("music_btn");
        // retry sets time back to 120, so the next Update hides the picture and parks it at
        // tup_fy.
        gamectrl.SendMessage("retry");
    }
}
