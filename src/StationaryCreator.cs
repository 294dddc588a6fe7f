using System.Collections.Generic;
using BattleGroupModel;
using UnityEngine;
using Vector2 = BattleGroupModel.Vector2;

/// <summary>
/// Places islands and other stationary objects, by prefab name, under the world's StationaryParent
/// so they scroll with the map.
/// </summary>
public class StationaryCreator : MonoBehaviour
{
    public List<GameObject> StationaryPrefabs;

    /// <summary>
    /// The spawn's map position less the world's movement so far gives where it is now.
    /// </summary>
    public void AddStationaryObject(StationaryObjectSpawn spawn, Vector2 offset)
    {
        var position = (spawn.Position - offset).ToVector3Pos(GameWorldView.GetZFromLayer(RenderLayer.StationaryObject));
        AddStationaryObject(spawn.Name, position, Quaternion.Euler(0, 0, spawn.Rotation), new Vector3(spawn.Scale, spawn.Scale, spawn.Scale));
    }

    public void AddStationaryObject(string stationaryName, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        foreach (var prefab in StationaryPrefabs)
        {
            if (prefab.name == stationaryName)
            {
                var stationary = Instantiate(prefab, position, rotation) as GameObject;
                stationary.transform.localScale = scale;
                GameWorldView.GameWorldStatic.StationaryParent.AddChild(stationary.transform, position);
            }
        }
    }
}
