/*
 * Device flags and identifiers from GameNetDelegate.GetDeviceInfo; CreateRequest copies the four
 * flags, androidId and country into each game request.
 */
using UnityEngine;

namespace ALRITRA
{
    public class DeviceInfo
    {
        public bool isVpn;
        public bool isDebug;
        public bool isAgency;
        public bool isRoot;
        public string imei;
        public string oaid;
        public string androidId;
        public string mac;
        public string country;
    }
}
