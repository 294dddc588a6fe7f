/*
 * Spawns one finger helper for an enemy craft or missile after a delay. Update checks the enemy's
 * ShowAimpointHelperTime against game time since Start. Once a launch position for the current
 * weapon exists, it instantiates FingerHelper there and hands it the enemy and its view.
 */
using UnityEngine;
using BattleGroupModel;

public class ShowHelpFinger : MonoBehaviour
{
	public GameObject FingerHelper;

	private float creationTime;
	private bool shown;

	public EnemyCraftView enemyCraft;
	public EnemyMissileView enemyMissile;

    GameWorldView gameWorld;

	void Start()
	{
        gameWorld = GameWorldView.GameWorldStatic;
		creationTime = gameWorld.GameTime;
	}

	void Update()
	{
		var enemy = GetEnemy();
		if (enemy == null) return;
        
		var showAlways = gameWorld.AlwaysShowAimHelper(enemy.GameObjectType);
		if (shown) return;

		if (!showAlways)
		{
			// Zero means never, unless the world always shows the helper for this type; the sign
			// is dropped for the delay, so -3 and 3 both wait 3 s.
			if (enemy.ShowAimpointHelperTime == 0) return;
			if (gameWorld.GameTime - creationTime < Mathf.Abs(enemy.ShowAimpointHelperTime)) return;
		}

		// A negative time also waits while any help pointer exists, and marks the new helper
		// ShowUntilDestroyed.
		if (enemy.ShowAimpointHelperTime < 0)
		{
			if (gameWorld.HelpPointers.Count > 0) return;
		}

		var posOffset = GetOffsetPosition();
		if (!posOffset.HasValue) return;

		var helper = Instantiate(FingerHelper, posOffset.Value, Quaternion.identity) as GameObject;
		var helperScript = helper.GetComponent<HelpPointer>();

		helperScript.FollowEnemy = enemy;
		helperScript.FollowEnemyView = GetEnemyView();
		helperScript.ShowUntilDestroyed = enemy.ShowAimpointHelperTime < 0;

		shown = true;
	}

	private Vector3? GetOffsetPosition()
	{
		var enemy = GetEnemy();
		if (enemy == null) return transform.position;

		var launchPos = enemy.GetLaunchPosition(gameWorld.currentWeapon);
		if (!launchPos.HasValue) return null;

		return launchPos.Value.ToVector3Pos(-300);
	}

	private IEnemy GetEnemy()
	{
		if (enemyCraft == null && enemyMissile == null) return null;
        // The missile wins when both references are set.
        if (enemyMissile != null) return enemyMissile.Model;
        if (enemyCraft != null) return enemyCraft.Model;
		return null;
	}

	private IGameObjectView GetEnemyView()
	{
		if (enemyCraft == null && enemyMissile == null) return null;

		if (enemyMissile != null) return enemyMissile;
		if (enemyCraft != null) return enemyCraft;
		return null;
	}
}
