/*
 * Marks a board cell with its id and whether something occupies it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Grid : MonoBehaviour
{
    #region 变量
    public int gridId;

    #region 属性
    public bool occupy;
    #endregion
    #endregion

}
