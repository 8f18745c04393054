/*
 * Holds the user-facing retry message shown after network errors.
 */
using UnityEngine;

public class TPStringConst
{
    public const string NetRetry = "网络开小差，请稍后重试～";
}
