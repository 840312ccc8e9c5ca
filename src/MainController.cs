/*
 * Scene-wide hub between the on-screen controls and the player. Controls call
 * ControllerValueChange, which turns each control type into a call on the player's controller, set
 * through SetupPLayerController, then raises OnControllerUse with the same type and value. It also
 * lazily finds and caches the single third-person camera. It looks controls up by name or type
 * through InputControllersCasher or the "InGameCanvas/Controlls" child, switches their visibility
 * or enabled state, and pushes ammo counts to the reload and throw buttons.
 */
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.UI;

public class MainController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it as is.
    /// </summary>
    public static MainController instance = null;

    protected PlayerCharacterController playerControllerScript = null;
    GameObject mainIngameCameraObject = null;
    ThirdPersonCamera mainInGameCameraController = null;
    Camera mainInGameCamera = null;
    /// <summary>
    /// Starts as an empty handler so it can be invoked with no listeners.
    /// </summary>
    public System.Action<ControllerType, object> OnControllerUse = (ControllerType _controllerType, object _object) =>  { };
    public enum ControllerType
    {
        CameraRotation,
        JoysticPosition,
        ShootWeapon,
        ChangeWeapon,
        ReloadWeapon,
        Aim,
        Hide,
        ThrowGrenade,
        FreeAmmo,
        FreeLife
    }

    public GameObject GetPlayer()
    {
        if (playerControllerScript == null)
            return null;
        return playerControllerScript.gameObject;
    }
    public PlayerCharacterController GetPlayerController()
    {
        return playerControllerScript;
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }



    public void ControllerValueChange(ControllerType _controller, object _value = null)
    {
        // Until a player controller is set, input is dropped and OnControllerUse is not raised.
        if (playerControllerScript == null)
            return;
        switch (_controller)
        {
            case ControllerType.CameraRotation:
                // The value must be a Vector2 for the camera and joystick types. The drag turns the
                // player's direction anchor (his walk and fire line); the view looks along the fire line.
                playerControllerScript.SetRotationValue((Vector2)_value);
                Vector3 view = Quaternion.LookRotation(playerControllerScript.GetFireRay().direction).eulerAngles;
                // mainInGameCameraController is only assigned in GetPlayerCameraObject, so this
                // case depends on that having run once.
                mainInGameCameraController.Horizontal = view.y;
                // Folds the pitch from 0..360 into -180..180: 350 becomes -10, 30 stays 30.
                mainInGameCameraController.Vertical = Mathf.Repeat(view.x + 180f, 360f) - 180f;
                break;
            case ControllerType.JoysticPosition:
                playerControllerScript.SetMoveVector((Vector2)_value);
                break;
            case ControllerType.ShootWeapon:
                playerControllerScript.ShootPressed();
                break;
            case ControllerType.ChangeWeapon:
                playerControllerScript.CycleChangeWeapon();
                break;
            case ControllerType.Aim:
                ChangeAimMode(playerControllerScript);
                break;
            case ControllerType.ReloadWeapon:
                playerControllerScript.Reload();
                break;
            case ControllerType.Hide:
                playerControllerScript.Hide();
                break;
            case ControllerType.ThrowGrenade:
                playerControllerScript.BeginThrowGrenade();
                break;
            // FreeAmmo and FreeLife reach no player call but are still reported through
            // OnControllerUse.
            default: break;
        }
        OnControllerUse(_controller, _value);
    }

    GameObject GetFollowCameraAnchor(GameObject _go, bool _cameraAiming)
    {
        return null;
    }


    public Camera GetPlayerCamera_camera()
    {
        if (mainInGameCamera == null)
        {
            GameObject cameraObject = GetPlayerCameraObject();
            if (cameraObject != null)
                mainInGameCamera = cameraObject.GetComponent<Camera>();
        }

        return mainInGameCamera;
    }
    public GameObject GetPlayerCameraObject()
    {
        if (mainIngameCameraObject == null)
        {
            var cameras = Service.MiscMethodes.FindObjectsOfTypeMatch<ThirdPersonCamera>(typeof(ThirdPersonCamera));
            // Anything but exactly one camera logs an error and leaves the cache empty, so the
            // search runs again on the next call.
            if (cameras.Length != 1)
                Debug.LogError("Can't find Camera, or multiply cameras on scene");
            else
            {
                mainIngameCameraObject = cameras[0].gameObject;
                mainInGameCameraController = mainIngameCameraObject.GetComponent<ThirdPersonCamera>();
            }
        }

        if (mainInGameCameraController == null && mainIngameCameraObject != null)
            mainInGameCameraController = mainIngameCameraObject.GetComponent<ThirdPersonCamera>();

        return mainIngameCameraObject;
    }

    Transform GetJoystic()
    {
        Transform _joystic = this.transform.Find("InGameCanvas/Controlls/JoystickArea");
        if (_joystic == null)
        {
            Debug.LogError("Can't find the Joystic");
            return null;
        }
        return _joystic;

    }
    public void TurnJoystic(bool _state)
    {
        // Movement is zeroed first so the player does not keep walking on the last stick value.
        ControllerValueChange(ControllerType.JoysticPosition, Vector2.zero);
        GetJoystic().GetComponent<JoysticController>().SetActive(_state);
    }


    void ChangeAimMode(PlayerCharacterController _playerController)
    {
        _playerController.Aim();
    }

    public GameObject GetController(string _controlName)
    {
        Transform controlsView = this.transform.Find("InGameCanvas/Controlls");
        // Looks only at direct children and compares names case-insensitively.
        for (int i = 0; i < controlsView.childCount; i++)
        {
            string _name = controlsView.GetChild(i).name.ToLower();
            if (_controlName.ToLower() == _name)
            {
                return controlsView.GetChild(i).gameObject;
            }
        }
        return null;
    }

    public bool GetControlActive(string _controlName)
    {
        // A missing control logs an error and reads as false.
        Controller _cont = GetControllerByName(_controlName);
        if (_cont != null)
            return _cont.GetEnabled();
        else
        {
            Debug.LogError("Control " + _controlName + " not found");
            return false;
        }
    }

    public Controller GetControllerByName(string _controlName)
    {
        // Lookups go to the InputControllersCasher cache and log an error on a miss.
        var res = InputControllersCasher.instance.GetControllerByName(_controlName);
        if (res != null)
            return res;
        else
            Debug.LogError("No such controller " + _controlName);

        return null;
    }
    public Controller GetControllerByType(ControllerType _controllerType)
    {
        var res = InputControllersCasher.instance.GetControllerByType(_controllerType);
        if (res != null)
            return res;
        else
            Debug.LogError("No such controller " + _controllerType);

        return null;
    }

    public void SetControllerVisibleAndAvailable(string _controlName, bool state)
    {
        Controller cntr = GetControllerByName(_controlName);
        if (cntr == null)
        {
            Debug.LogError(_controlName + " not found in " + this.ToString());
            return;
        }
        // Turning the GameObject off hides the control and stops its input.
        cntr.gameObject.SetActive(state);
        Debug.Log("Control " + _controlName + " is " + state);
    }
    public void SetControllerVisibleAndAvailable(ControllerType _controllerType, bool state)
    {
        SetControllerVisibleAndAvailable(GetControllerStringNameByType(_controllerType), state);
    }
    public string GetControllerStringNameByType(ControllerType _controllerType)
    {
        // The name comes from the Defaults.ControllerTypeToString table.
        return Defaults.ControllerTypeToString[_controllerType];
    }

    public int SetControlActive(string _controlName, bool _state, bool DebugState = true)
    {
        int numRes = 0;
        Transform controlsView = this.transform.Find("InGameCanvas/Controlls");
        try
        {
            Controller _cont = GetControllerByName(_controlName);
            string _name = _cont.gameObject.name.ToLower();
            if (_name == "joystickarea")
            {
                ControllerValueChange(ControllerType.JoysticPosition, Vector2.zero);
            }
            _cont.SetEnabled(_state);
            // The result is 1 on success and 0 when the control is missing; a missing control
            // gives a null that throws inside the try and is logged.
            numRes++;
        }
        catch
        {
            Debug.LogError("Control " + _controlName + " not found");
        }
        if (numRes < 1)
            Debug.LogError("Control " + _controlName + " not found");
        return numRes;
    }

    public void RenewRoundsDiplaying()
    {
        var chModel = GetPlayer().GetComponent<CharacterMain>();
        var curWeapon = chModel.currentWeapon.GetWeaponResource();
        var curthrowWeapon = chModel.throwWeapon.GetWeaponResource();
        var reloadController = GetControllerByType(ControllerType.ReloadWeapon).GetComponent<ReloadController>();
        var throwController = GetControllerByType(ControllerType.ThrowGrenade).GetComponent<ThrowController>();

        // The reload button shows "current/total", so 5 and 30 give "5/30"; the throw button shows
        // the sum of its two counts.
        reloadController.DisplayRounds(curWeapon.rounds, curWeapon.allHavingrounds);
        throwController.DisplayRounds(curthrowWeapon.rounds, curthrowWeapon.allHavingrounds);
    }

    public void SetupPLayerController(RootCharacterController _controller)
    {
        // The cast yields null for a controller that is not a PlayerCharacterController, leaving
        // input ignored.
        playerControllerScript = _controller as PlayerCharacterController;
    }
    public void SetAmmoVisible(bool _state)
    {
        (GetControllerByType(ControllerType.ReloadWeapon) as ReloadController).ShowRounds(_state);
    }
}
