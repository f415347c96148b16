/*
 * Shows a timed progress bar by stretching the front sprite's width from zero up to its starting
 * width, then hides both sprites. DoCountown shows the bar and starts a coroutine that updates the
 * fill once per frame. Reset hides the bar and briefly raises a shared flag that makes any running
 * countdown stop.
 */
using UnityEngine;



public class ProgressbarMenu : MonoBehaviour
{
    public tk2dSlicedSprite back;
    public tk2dSlicedSprite front;

    float hundredpercent;

    bool coroutineexit = false;

    // Use this for initialization
    void Start ()
    {
        // The starting width counts as full, so a width of 200 with perc 0.25 gives 50.
        hundredpercent = front.dimensions.x;
        Deactivate();
    }

    public void Updatepercentage(float perc)
    {
        front.dimensions = new Vector2(hundredpercent*perc,front.dimensions.y);
    }

    public void Activate()
    {
        front.GetComponent<Renderer>().enabled = true;
        back.GetComponent<Renderer>().enabled = true;
        Updatepercentage(0);
    }

    public void Deactivate()
    {
        front.GetComponent<Renderer>().enabled = false;
        back.GetComponent<Renderer>().enabled = false;
    }


    public void DoCountown(float timer)
    {
        Activate();
        StartCoroutine(ProgressAndDeactivate(timer));
    }

    public System.Collections.IEnumerator ProgressAndDeactivate(float timer)
    {
        // A timer of zero or less skips the loop, so the bar is hidden again at once.
        for (float i=0; i < timer;)
        {
            Updatepercentage(1f/timer*i);
            if (coroutineexit) yield break;

            yield return new WaitForEndOfFrame();
            i += Time.deltaTime;
        }
        Deactivate();
    }

    public void Reset()
    {
        StartCoroutine(CoroutineKiller());
        Deactivate();
    }

    public System.Collections.IEnumerator CoroutineKiller()
    {
        coroutineexit = true;
        // A scaled wait of 0.2 times timeScale lasts about 0.2 real seconds. A countdown started
        // within that window also exits at once.
        yield return new WaitForSeconds(0.2f*Time.timeScale);
        coroutineexit = false;
    }
}
