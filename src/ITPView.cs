/*
 * Declares a view that can be dismissed and forms a parent-child tree.
 */
using UnityEngine;

public interface ITPView
{
    bool Dismiss();
    void RemoveSubview(ITPView view);
    void AddSubview(ITPView view);
    void RemoveFromSuperView();
    GameObject GetGameObject();
    void SetParent(ITPView view);
    ITPView GetParetn();
}
