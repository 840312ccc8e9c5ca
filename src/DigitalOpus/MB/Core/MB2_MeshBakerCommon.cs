/*
 * Shared enums for a mesh-baking toolkit: log levels, texture packing algorithms, output targets,
 * lightmap UV2 handling, validation depth, renderer kinds and which source objects to combine. It
 * also declares a delegate that reports progress as a message plus a float.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    /// <summary>
    /// Levels are declared from none up to trace, so comparing their numeric values follows this
    /// order.
    /// </summary>
    public enum MB2_LogLevel
    {
        none,
        error,
        warn,
        info,
        debug,
        trace
    };

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures,
        MeshBakerTexturePacker,
        MeshBakerTexturePacker_Fast
    }

    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab
    }

    public enum MB2_LightmapOptions
    {
        preserve_current_lightmapping,
        ignore_UV2,
        copy_UV2_unchanged,
        generate_new_UV2_layout
    }

    public enum MB2_ValidationLevel
    {
        none,
        quick,
        robust
    }

    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer
    }

    /// <summary>
    /// Separate from MB2_OutputOptions and ordered differently: bakeIntoPrefab is 0 here but 2
    /// there, so values must not be cast from one enum to the other.
    /// </summary>
    public enum MB_OutputOptions
    {
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

     public enum MB_ObjsToCombineTypes
    {
        prefabOnly,
        sceneObjOnly,
        dontCare
    }


    public delegate void ProgressUpdateDelegate(string msg, float progress);
}
