/*
 * Declares a callback type that receives one GameObject and returns nothing.
 */
using BattleGroupModel;
using UnityEngine;

public delegate void SetMovingObjectDelegate(GameObject obj);
