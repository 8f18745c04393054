/*
 * Child view type with no behaviour beyond BaseViewUI. Instances are created and pooled through
 * CreateWidget and ReleaseWidget.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWidget : BaseViewUI
{

}
