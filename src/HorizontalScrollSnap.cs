/*
 * Turns a horizontal ScrollRect into a paged carousel that snaps to whole screens. Start lays the
 * content's children side by side, records the content position for each page by stepping the
 * ScrollRect's normalized position, and measures the content width that CurrentScreen uses to turn
 * an offset into a page index. The drag callbacks time each gesture in frames. On release the view
 * either steps one page or picks the nearest recorded position. Update then eases the content
 * toward that target and keeps the optional pagination toggles in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [Tooltip("The gameobject that contains toggles which suggest pagination. (optional)")]
    public GameObject Pagination;

    [Tooltip("Button to go to the next page. (optional)")]
    public GameObject NextButton;

    [Tooltip("Button to go to the previous page. (optional)")]
    public GameObject PrevButton;


    private Transform _screensContainer;
    public GameObject gameObject;

    private int _screens = 1;
    private int _startingScreen = 1;

    private bool _fastSwipeTimer = false;
    private int _fastSwipeCounter = 0;
    /// <summary>
    /// The fast-swipe window is counted in Update frames, not seconds: at 60 fps, 30 frames is
    /// about half a second.
    /// </summary>
    private int _fastSwipeTarget = 30;

    public float returnSpeed;

    private int _currentScreen;

    private Vector3 _lerp_target;
    private List<Vector3> _positions;

    private bool _lerp;

    private int _containerSize;

    #region Swipe Variables
    public bool UseFastSwipe = true;

    public int FastSwipeThreshold = 100;

    private bool _startDrag = true;
    private Vector3 _startPosition = new Vector3();
    #endregion

    private UnityEngine.UI.ScrollRect _scroll_rect;

    // Use this for initialization
    void Start()
    {

        // The ScrollRect is read from the object held in the public gameObject field, so that
        // field must be assigned before Start runs.
        _scroll_rect = gameObject.GetComponent<UnityEngine.UI.ScrollRect>();
        _screensContainer = _scroll_rect.content;

        // Pages must be laid out before the child count and snap positions are read below.
        DistributePages();

        _screens = _screensContainer.childCount;

        _lerp = false;

        _positions = new List<Vector3>();

        if (_screens > 0)
        {
            for (int i = 0; i < _screens; ++i)
            {
                // Setting the normalized position moves the content at once, so the localPosition
                // read next is the snap point for page i. With 3 pages the steps are 0, 0.5 and 1.
                _scroll_rect.horizontalNormalizedPosition = (float)i / (float)(_screens - 1);

                _positions.Add(_screensContainer.localPosition);

            }
        }

        // With _startingScreen at 1 this is 0/(n-1) = 0, which leaves the view on the first page.
        _scroll_rect.horizontalNormalizedPosition = (float)(_startingScreen - 1) / (float)(_screens - 1);

        _containerSize = (int)_screensContainer.gameObject.GetComponent<RectTransform>().offsetMax.x;

        ChangeBulletsInfo(CurrentScreen());
    }

    void Update()
    {


        checkButtons();

        if (_lerp)
        {
            // Unscaled delta time keeps the easing running when Time.timeScale is zero. Each frame
            // covers a fraction of the remaining distance, so the motion slows near the target.
            _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, _lerp_target, returnSpeed * Time.unscaledDeltaTime);

            if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 0.005f)
            {
                _lerp = false;
            }

            // The bullets are refreshed once the content is within 10 units, before the snap fully
            // settles.
            if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 10f)
            {
                ChangeBulletsInfo(CurrentScreen());
            }
        }

        if (_fastSwipeTimer)
        {
            _fastSwipeCounter += 1;
        }
    }

    public void NextScreen()
    {
        if (CurrentScreen() < _screens - 1)
        {
            _lerp = true;
            _lerp_target = _positions[CurrentScreen() + 1];
            ChangeBulletsInfo(CurrentScreen() + 1);
        }
    }

    public void PreviousScreen()
    {
        if (CurrentScreen() > 0)
        {
            _lerp = true;
            _lerp_target = _positions[CurrentScreen() - 1];
            ChangeBulletsInfo(CurrentScreen() - 1);
        }
    }

    private void checkButtons()
    {
        if (NextButton != null && PrevButton != null)
        {
        }
    }

    /// <summary>
    /// Unlike NextScreen, this steps from the _currentScreen captured in OnBeginDrag. The target is
    /// therefore one page from where the drag began, not from where the content was released.
    /// </summary>
    private void NextScreenCommand()
    {
        if (_currentScreen < _screens - 1)
        {
            _lerp = true;
            _lerp_target = _positions[_currentScreen + 1];
            ChangeBulletsInfo(_currentScreen + 1);
        }
    }

    private void PrevScreenCommand()
    {
        if (_currentScreen > 0)
        {
            _lerp = true;
            _lerp_target = _positions[_currentScreen - 1];
            ChangeBulletsInfo(_currentScreen - 1);
        }
    }

    /// <summary>
    /// Scans the page positions recorded in Start and returns the one nearest to start; on a tie
    /// the earlier page is kept. Returns Vector3.zero if there are no positions.
    /// </summary>
    private Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
    {
        Vector3 closest = Vector3.zero;
        float distance = Mathf.Infinity;

        foreach (Vector3 position in _positions)
        {
            if (Vector3.Distance(start, position) < distance)
            {
                distance = Vector3.Distance(start, position);
                closest = position;
            }
        }
        return closest;
    }

    public int CurrentScreen()
    {
        //calculate the page on which side of container
        float absPoz = System.Math.Abs(_screensContainer.gameObject.GetComponent<RectTransform>().offsetMin.x);



        // The clamp keeps the result between 0 and _screens-1. With 3 pages and a size of 2160, an
        // offset of -1080 gives 1080/2160*3 = 1.5, truncated to 1. An offset of -2160 clamps to
        // 2159, giving 2.998, truncated to 2.
        absPoz = Mathf.Clamp(absPoz, 1, _containerSize - 1);

        float calc = (absPoz / _containerSize) * _screens;

        return (int)calc; ;
    }



    /// <summary>
    /// Every child of Pagination must carry a Toggle. Only the child whose index equals
    /// currentScreen is switched on, so an out-of-range index turns them all off.
    /// </summary>
    private void ChangeBulletsInfo(int currentScreen)
    {
        if (Pagination)
        {
            for (int i = 0; i < Pagination.transform.childCount; i++)
            {
                Pagination.transform.GetChild(i).GetComponent<Toggle>().isOn = (currentScreen == i) ? true : false;
            }
        }

    }

    /// <summary>
    /// Places each child one Screen.width apart starting at x = 0 and sizes it to this object's
    /// rect. It then sets the content's right offset to the last child's x. For example, 3 children
    /// on a 1080-wide screen sit at 0, 1080 and 2160, and the container size is 2160.
    /// </summary>
    private void DistributePages()
    {
        int _offset = 0;
        int currentX = _offset;

        int width = Screen.width;

        int containerSize = 0;
        int newX = 0;

        for (var i = 0; i < _screensContainer.transform.childCount; i++)
        {
            var _rect = _screensContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
            newX = _offset + i * width;
            _rect.anchoredPosition = new Vector2(newX, 0f);
            _rect.sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, gameObject.GetComponent<RectTransform>().sizeDelta.y);
        }

        containerSize = newX + _offset * -1;
        _screensContainer.GetComponent<RectTransform>().offsetMax = new Vector2(containerSize, 0f);


    }

    public void OnBeginDrag(PointerEventData eventData)
    {

        _startPosition = _screensContainer.localPosition;
        _fastSwipeCounter = 0;
        _fastSwipeTimer = true;

        _currentScreen = CurrentScreen();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _startDrag = true;

        if (_scroll_rect.horizontal)
        {
            if (UseFastSwipe)
            {
                bool fastSwipe = false;
                _fastSwipeTimer = false;
                // A swipe counts as fast only if it ends within _fastSwipeTarget frames and moved
                // the content more than FastSwipeThreshold units.
                if (_fastSwipeCounter <= _fastSwipeTarget)
                {

                    if (System.Math.Abs(_startPosition.x - _screensContainer.localPosition.x) > FastSwipeThreshold)
                    {
                        fastSwipe = true;
                    }
                }

                if (fastSwipe)
                {
                    // A positive difference means the content moved left, which brings the next
                    // page in.
                    if (_startPosition.x - _screensContainer.localPosition.x > 0)
                    {
                        NextScreenCommand();
                    }
                    else
                    {
                        PrevScreenCommand();
                    }
                }
                else
                {
                    _lerp = true;
                    _lerp_target = FindClosestFrom(_screensContainer.localPosition, _positions);
                }
            }
            else
            {
                _lerp = true;
                _lerp_target = FindClosestFrom(_screensContainer.localPosition, _positions);
            }
        }
    }

    /// <summary>
    /// Cancels any running snap so the finger controls the content. The first OnDrag after each
    /// OnEndDrag also runs OnBeginDrag again, which resets the start position and the frame
    /// counter.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

        _lerp = false;
        if (_startDrag)
        {
            OnBeginDrag(eventData);
            _startDrag = false;
        }

    }
}
