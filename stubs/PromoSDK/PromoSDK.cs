// Stand-in for the PromoSDK plugin (outside code, no browser here): OpenBrowser records the request
// and prints it as a line "[PromoSDK] OpenBrowser <url>" to standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PromoSDKApi
{
    public class PromoSDK : MonoBehaviour
    {
        // Every url asked for so far, in order; tests read it.
        public List<string> openedUrls = new List<string>();

        public void OpenBrowser(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("[PromoSDK] OpenBrowser " + url);
        }
    }
}
