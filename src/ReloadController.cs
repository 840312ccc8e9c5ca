/*
 * Reload button: a press always sends ReloadWeapon, since its own OnPointerDown skips the base
 * enabled check and press tracking. It also writes ammo counts into its "Text" child and swaps the
 * "WeaponIcon" sprite for each weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EntityId = System.String;

public class ReloadController : Controller
{

    private const string RESOURCEROOTNAME = "gui/controls/reload";
    private const string ICON_RESOURCEROOTNAME = "gui/controls/weaponIcons/";


    protected override void Start()
    {
        DebugLoadImage(RESOURCEROOTNAME);
        base.Start();

    }
    protected override void Update()
    {
        base.Update();


    }

    public override void OnPointerDown(PointerEventData data)
    {
        MainController.instance.ControllerValueChange(MainController.ControllerType.ReloadWeapon, null);
    }


    public void DisplayRounds(int _current, int _max)
    {

        transform.Find("Text").GetComponent<Text>().text = _current.ToString() + "/" + _max.ToString();
    }

    public override void ChangeIconStyle(string _weaponName)
    {
        ResourceManager.ItemResponse response;
        // The icon path is the icon root plus the weapon name; on an Ok response the sprite is set
        // at native size, otherwise the response's error message is logged.
        string fileNameWpnIco = ICON_RESOURCEROOTNAME + _weaponName;
        response = ResourceManager.instance.GetResource(fileNameWpnIco, null);
        if (response.responseType == ResourceManager.ItemResponse.ResponseType.Ok)
        {
            Image wpnImg = transform.Find("WeaponIcon").GetComponent<Image>();
            wpnImg.sprite = response.data.GetObject() as Sprite;
            wpnImg.SetNativeSize();
        }
        else Debug.LogError(response.errMsg);
    }

    public void ShowRounds(bool _state)
    {
        transform.Find("Text").GetComponent<Text>().enabled = _state;
    }
}
