using BattleGroupModel;
using UnityEngine;

/// <summary>
/// The finger that shows where to aim for an enemy. It moves with the enemy's view and goes when
/// the enemy goes, or after ShowTime seconds of game time unless ShowUntilDestroyed is set.
/// </summary>
public class HelpPointer : MonoBehaviour
{
    public float ShowTime = 5;

    public IEnemy FollowEnemy;
    public IGameObjectView FollowEnemyView;
    public bool ShowUntilDestroyed;

    private GameWorldView gameWorld;
    private float endTime;

    void Awake()
    {
        gameWorld = GameWorldView.GameWorldStatic;
        gameWorld.HelpPointers.Add(this);
        endTime = gameWorld.GameTime + ShowTime;
    }

    void Update()
    {
        if (gameWorld.GetEnemy(FollowEnemy) == null || (!ShowUntilDestroyed && gameWorld.GameTime > endTime))
        {
            gameWorld.HelpPointers.Remove(this);
            Destroy(gameObject);
            return;
        }
        transform.position += FollowEnemyView.GetPositionDifference();
    }
}
