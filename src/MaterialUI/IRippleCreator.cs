/*
 * For components that own ripple settings and are told when a ripple is created or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public interface IRippleCreator
    {
        void OnCreateRipple();
        void OnDestroyRipple();
        RippleData rippleData { get; }
    }
}
