// Stand-in for the PromoSDK plugin (outside code, no browser here): OpenBrowser prints the request
// as a line "[PromoSDK] OpenBrowser <url>" to standard output.
using System;
using UnityEngine;

namespace PromoSDKApi
{
    public class PromoSDK : MonoBehaviour
    {
        public void OpenBrowser(string url)
        {
            Console.WriteLine("[PromoSDK] OpenBrowser " + url);
        }
    }
}
