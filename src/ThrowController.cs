/*
 * Grenade button: a press sends ThrowGrenade only while the control is enabled, and DisplayRounds
 * shows the sum of its two counts, so 1 and 2 give "3".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EntityId = System.String;

public class ThrowController : Controller
{
    private const string RESOURCEROOTNAME = "gui/controls/throw";


    // Use this for initialization
    protected override void Start()
    {
        DebugLoadImage(RESOURCEROOTNAME);
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    public override void OnPointerDown(PointerEventData data)
    {
        if (enabledState)
            MainController.instance.ControllerValueChange(MainController.ControllerType.ThrowGrenade, null);
    }

    public void DisplayRounds(int _current, int _max)
    {

        transform.Find("Text").GetComponent<Text>().text = (_current + _max).ToString();
    }
}
