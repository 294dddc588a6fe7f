/*
 * Declares a view contract that exposes a single position difference as a Vector3.
 */
using BattleGroupModel;
using UnityEngine;

public interface IGameObjectView
{
    Vector3 GetPositionDifference();
}
