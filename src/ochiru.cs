/*
 * Gives its Rigidbody2D one random push at start and destroys the object five seconds later.
 */
using UnityEngine;
using System.Collections;

public class ochiru : MonoBehaviour
{
    public int pmin = 1;
    public int pmax = 5;
    public int pw = 5;

    void Start()
    {
        // Integer Random.Range excludes the top: with the defaults, x is -5 to 5 and y is 1 to 4.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-pw, pw + 1), Random.Range(pmin, pmax)));
        StartCoroutine(delete());
    }

    IEnumerator delete()
    {
        yield return new WaitForSeconds(5);

        Destroy(gameObject);
    }
}
