/*
 * Destroys its own object sec seconds after Start, using a coroutine.
 */
using UnityEngine;
using System.Collections;

public class line_de : MonoBehaviour
{
    public float sec = 1f;

    void Start()
    {
        StartCoroutine(kesu());
    }

    IEnumerator kesu()
    {
        yield return new WaitForSeconds(sec);
        Destroy(gameObject);
    }

}
