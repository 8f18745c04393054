/*
 * Base class for request bodies; its constructor gives each new request a random number string.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ALRITRA
{
    public class BaseRequest
    {
        public string random { get; set; }

        public BaseRequest()
        {
            // Unity's integer Random.Range excludes its upper bound, so the value runs from 0 to
            // 999998.
            random = Random.Range(0, 999999).ToString();
        }
    }
}
