/*
 * Tells whether image data is a Sprite or a vector image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace MaterialUI
{
    public enum ImageDataType
    {
        Sprite,
        VectorImage
    }
}
