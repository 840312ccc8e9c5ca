/*
 * A singleton MonoBehaviour that holds a tree of named resource nodes and resolves
 * slash-separated, case-insensitive paths to them. GetItem strips leading and trailing slashes and
 * matches the first segment against the children's names. It then recurses into the match with the
 * remaining segments, and an empty path means the node itself. Each result comes back as an
 * ItemResponse carrying a status, a message, the node and the object's type. GetResource reports
 * failures through a callback or the error log, and GetResourceItemAsObject unwraps the stored
 * object or returns null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResourceManager : MonoBehaviour
{
    #region resoursesAccessHierarhy
    /// <summary>
    /// A tree node: a name, an optional Unity object and child nodes.
    /// </summary>
    [Serializable]
    public class ResourceUnorderedItem
    {
        [SerializeField]
        public List<ResourceUnorderedItem> resourceList = new List<ResourceUnorderedItem>();
        public string resourceName;
        [SerializeField]
        UnityEngine.Object rObject;
        [NonSerialized]
        public string resourcePath;
        [NonSerialized]
        public string assetName;
        ItemResponse response;
        public ResourceUnorderedItem(string _name, UnityEngine.Object _object)
        {
            resourceName = _name;
            rObject = _object;
        }
        public ResourceUnorderedItem()
        {
            resourceList = new List<ResourceUnorderedItem>();
            resourceName = string.Empty;
            rObject = null;
        }
        public UnityEngine.Object GetObject()
        {
            return rObject;
        }
        public ItemResponse GetItem(string _name)
        {
            // _name must not be null. Lowercasing here, plus lowercasing each child's name at
            // comparison, makes matching case-insensitive. For example, "/Weapons/Gun/" becomes
            // "weapons/gun", the "weapons" child then receives "gun", and that node's child
            // receives "", which resolves to itself.
            _name = _name.ToLower();
            while (_name.StartsWith("/"))
            { _name = _name.Substring(1); }
            while (_name.EndsWith("/"))
            { _name = _name.Substring(0, _name.Length - 1); }
            string[] nameParsed = _name.Split('/');
            // Splitting an empty string yields a single empty element, so a fully consumed path
            // lands in this branch.
            if (nameParsed[0] == string.Empty)
            { //access by itself
                if (rObject == null)
                {
                    ItemResponse _od = new ItemResponse();
                    _od.responseType = ItemResponse.ResponseType.NullObject;
                    _od.errMsg = "NullObject";
                    _od.data = null;
                    return _od;
                }
                else
                {
                    ItemResponse _od = new ItemResponse();
                    _od.responseType = ItemResponse.ResponseType.Ok;
                    _od.errMsg = string.Empty;
                    _od.data = this;
                    _od.resourceType = rObject.GetType();
                    return _od;
                }

            }
            else
            {
                // The first child whose name matches wins, so later children with the same name
                // are never reached.
                foreach (ResourceUnorderedItem child in resourceList)
                {
                    if (child.resourceName.ToLower() == nameParsed[0])
                    {
                        string restPath = string.Empty;
                        // Rejoins the remaining segments with "/" and no trailing slash. For
                        // example, ["a","b","c"] gives "b/c".
                        for (int i = 1; i < nameParsed.Length; i++)
                        {
                            restPath += nameParsed[i];
                            restPath += (i >= nameParsed.Length - 1) ? string.Empty : "/";
                        }
                        return child.GetItem(restPath);
                    }
                }
                // No child matched this segment, so the lookup stops here with an error response.
                ItemResponse od = new ItemResponse();
                od.responseType = ItemResponse.ResponseType.WrongItemname;
                od.errMsg = "WrongResourceName: " + nameParsed[0];
                od.data = null;
                return od;
            }

        }
        public void LoadFromPath()
        {
        }

        public void SetUpFilePath()
        {

        }
        void DebugOps(UnityEngine.Object _ob)
        {
        }
    }
    /// <summary>
    /// On failure, data is null; resourceType is set only on Ok.
    /// </summary>
    public struct ItemResponse
    {
        public enum ResponseType { Ok, WrongItemname, NullObject }
        public string errMsg;
        public ResourceUnorderedItem data;
        public Type resourceType;
        public ResponseType responseType;

    }
    #endregion
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static ResourceManager instance = null;

    public string fileName;
    public bool Initialized;
    /// <summary>
    /// The root node has no object, so an empty path resolved against it returns NullObject.
    /// </summary>
    public ResourceUnorderedItem resourceItems = new ResourceUnorderedItem("Resources", null);

    void Awake()
    {
        if (instance == null)
        {
            Initialized = false;
            instance = this;
        }
    }

    void Start()
    {
        // The coroutine sets Initialized to true in its first step, which runs during Start.
        StartCoroutine(InitializeCoroutine());
    }

    IEnumerator InitializeCoroutine()
    {
        Initialized = true;
        yield break;
    }

    public void ErrorMessage(string _message)
    {
        Debug.LogError(_message, true);
    }

    public UnityEngine.Object GetResourceItemAsObject(string _name)
    {
        // Passes its own callback, so a failure is logged with this prefix followed by
        // GetResource's message, and null is returned.
        ItemResponse response = GetResource(_name, (_error) => { Debug.LogError("Can't load Resouce: " + _error, true); });
        if (response.responseType == ItemResponse.ResponseType.Ok)
        {
            return response.data.GetObject();
        }

        else return null;

    }

    // get an item
    public ItemResponse GetResource(string _name, Action<string> onError = null)
    {

        ItemResponse response = resourceItems.GetItem(_name);
        if (response.responseType != ItemResponse.ResponseType.Ok)
        {
            if (onError != null)
            {
                onError("Can't Load Resource " + _name);
            }
            else
                Debug.LogError("Can't Load Resource " + _name, true);
        }
        return response;
    }

}
