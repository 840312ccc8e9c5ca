using UnityEngine;

/// <summary>
/// Brings its object in front of its siblings when it is added.
/// </summary>
public class UIBringToFront : MonoBehaviour
{
    void Awake()
    {
        transform.SetAsLastSibling();
    }
}
