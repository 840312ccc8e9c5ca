/*
 * Coordinates the comic pages under this object with a horizontal scroll snap. Each frame it finds
 * the page on the current screen, turns its animators and layers on and every other page's off,
 * and shows or hides the previous and next buttons. Button clicks step dialog lines on the current
 * page, which turns the page through nextPage or previousPage when it runs out. It also reports
 * slide views, skips and completion to AppMetrica, each guarded by a flag so it is sent once.
 */
using UnityEngine;
using System.Collections;

public class PageAnimationController : MonoBehaviour
{
    private ComicsPage[] pages;
    public Animator[] backgrounds;
    public Animator[] foregrounds;
    public HorizontalScrollSnap hScroll;

    private int currentScreenIndex;
    private bool isMetricActionPerformed;
    private bool isComicsSkipped;

    // Use this for initialization
    void Start()
    {
        // Children are collected in hierarchy order, and each index must match the scroll's screen
        // index and the same slot in backgrounds and foregrounds.
        pages = gameObject.GetComponentsInChildren<ComicsPage>();
    }

    IEnumerator metricAction(int page)
    {
        // Reports one slide event per page visit. Update starts this every frame, but a coroutine
        // runs to the loop test at once and exits while the flag is true; after a page change
        // clears the flag, the next frame's copy waits for end of frame, reports, and sets the
        // flag again.
        while (!isMetricActionPerformed)
        {
            yield return new WaitForEndOfFrame();
            string eventString = "comics_slide_" + page.ToString();
            AppMetrica.Instance.ReportEvent(eventString);
            Debug.Log(eventString);
            isMetricActionPerformed = true;
        }
    }

    public IEnumerator comicsSkipped()
    {
        while (!isComicsSkipped)
        {
            yield return new WaitForEndOfFrame();
            // Leaving before the last page counts as a skip; on the last page it counts as
            // reaching the end.
            if (currentScreenIndex < pages.Length-1)
            {
                AppMetrica.Instance.ReportEvent("comics_skip");
            }
            else
            {
                AppMetrica.Instance.ReportEvent("comics_ended");
            }
            isComicsSkipped = true;
        }
    }

    public void nextButtonClicked()
    {
        for (int q = 0; q < pages.Length; ++q)
        {
            if (q == hScroll.CurrentScreen())
            {
                pages[q].showNextLine();
            }
        }
    }

    public void prevButtonClicked()
    {
        for (int q = 0; q < pages.Length; ++q)
        {
            if (q == hScroll.CurrentScreen())
            {
                pages[q].showPrevLine();
            }
        }
    }

    public void nextPage()
    {
        // Scrolls through horizontalScroll, while the current screen is read from hScroll, so both
        // fields need to be assigned.
        horizontalScroll.NextScreen();
    }

    public void previousPage()
    {
        horizontalScroll.PreviousScreen();
    }

    bool bFirstNotify = true;

    // Update is called once per frame
    void Update()
    {

        // On the first frame the starting page gets its appear notice, because the change check
        // below fires only when the index differs.
        if (bFirstNotify)
        {
            bFirstNotify = false;

            currentScreenIndex = hScroll.CurrentScreen();
            pages[currentScreenIndex].notifyPageAppear();
        }

        for (int q = 0; q < pages.Length; ++q)
        {
            if (q == hScroll.CurrentScreen())
            {

                StartCoroutine(metricAction(hScroll.CurrentScreen()));

                // currentScreenIndex still holds the screen seen on the previous frame, so a
                // differing q means the page has just changed.
                if (q != currentScreenIndex)
                {
                    isMetricActionPerformed = false;
                    pages[q].notifyPageAppear();
                    currentScreenIndex = q;
                }
                
                backgrounds[q].enabled = true;
                foregrounds[q].enabled = true;
                pages[q].animate();
            }
            else
            {
                backgrounds[q].enabled = false;
                foregrounds[q].enabled = false;
                pages[q].disable();
            }
        }

        //Handle buttons states
        if (currentScreenIndex == 0)
        {
            //Handle prev button in first page
            if (pages[currentScreenIndex].getCurrentLine() == 0)
            {
                prevButton.SetActive(false);
            }
            else
            {
                prevButton.SetActive(true);
            }
        }
        else //currentScreenIndex != 0
        {
            prevButton.SetActive(true);
        }

        if (currentScreenIndex == pages.Length - 1 )
        {
            //Handle next button in last page
            if (pages[currentScreenIndex].getCurrentLine() == pages[currentScreenIndex].getLinesAmount()-1)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }
        }
        else //currentScreenIndex != page amount
        {
            nextButton.SetActive(true);
        }
    }

    public HorizontalScrollSnap horizontalScroll;
    public GameObject nextButton;
    public GameObject prevButton;
}
