/*
 * Start-menu handlers that play the button sound, then quit the application or load the "game"
 * scene.
 */
using UnityEngine;

public class s0_btn_ctrl : MonoBehaviour
{
    public AudioSource mus;

    void btn_exit()
    {
        mus.Play();
        Application.Quit();
    }

    void btn_start()
    {
        mus.Play();
        Application.LoadLevel("game");
    }
}
