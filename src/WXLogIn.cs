/*
 * Component whose Start method is empty, so it does nothing at runtime.
 */
using UnityEngine;

public class WXLogIn : MonoBehaviour
{
    void Start()
    {
        
    }
}
