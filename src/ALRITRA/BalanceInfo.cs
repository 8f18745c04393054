/*
 * Holds one balance entry: an asset type code, a currency code and an amount.
 */
using UnityEngine;

namespace ALRITRA
{
    public class BalanceInfo
    {
        public int assetType;
        public string currencyCode;
        public float amount;
    }
}
