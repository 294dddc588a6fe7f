/*
 * Extension methods that convert between game-model vectors and Unity Vector3 positions, with an
 * optional horizontal correction for a 960 by 640 layout. Because the static constructor then sets
 * ratioNeeded to false, the ToVector3Pos methods copy coordinates unchanged and offsetAmount stays
 * 0.
 */
using UnityEngine;
using BattleGroupModel;

public static class VectorHelpers
{
	private static float offsetAmount;
	private static UnityEngine.Vector2 screenSize;
	private static UnityEngine.Vector2 halfScreenSize;
	private static bool ratioNeeded;

	static VectorHelpers ()
	{
		screenSize = new UnityEngine.Vector2 (960, 640);
		halfScreenSize = screenSize * 0.5f;
		ratioNeeded = (Screen.width / Screen.height) != 1.5f;
		ratioNeeded = false;

		if (ratioNeeded)
		{
			// On this branch the offset is half the difference between 960 and the screen width
			// scaled to a height of 640; 1136 by 640 gives -88.
			offsetAmount = (screenSize.x - ((screenSize.y / Screen.height) * Screen.width)) * 0.5f;
		}
	}

	public static Vector3 ToVector3Pos(this BattleGroupModel.Vector2 vec)
	{
		return ToVector3Pos (vec, 0f);
	}

    public static Vector3 ToVector3Pos(this iVector2 vec)
    {
        return ToVector3Pos(vec, 0);
    }

    public static Vector3 ToVector3Pos(this BattleGroupModel.Vector2 vec, float z)
	{
		if (!ratioNeeded)
		{
			return new Vector3 (vec.X, vec.Y, z);
		}
		
		// halfWay scales the offset linearly from -1 at x = -480 to 1 at x = 480, so the centre
		// does not move.
		float halfWay = Mathf.Clamp(vec.X, -halfScreenSize.x, halfScreenSize.x) / halfScreenSize.x;
		return new Vector3 (vec.X - (halfWay * offsetAmount), vec.Y, z);
	}

    public static Vector3 ToVector3Pos(this iVector2 vec, int z)
    {
        if (!ratioNeeded)
        {
            return new Vector3(vec.X, vec.Y, z);
        }

        float halfWay = Mathf.Clamp(vec.X, -halfScreenSize.x, halfScreenSize.x) / halfScreenSize.x;
        return new Vector3(vec.X - (halfWay * offsetAmount), vec.Y, z);
    }
	
	/// <summary>
	/// Applies the offset in the opposite direction and runs whether or not ratioNeeded is set.
	/// </summary>
	public static BattleGroupModel.Vector2 ToVector2Pos(this Vector3 vec)
	{		
		float halfWay = Mathf.Clamp(vec.x, -halfScreenSize.x, halfScreenSize.x) / halfScreenSize.x;
		return new BattleGroupModel.Vector2 (vec.x + (halfWay * offsetAmount), vec.y);
	}
	
	
	
	public static Vector3 ToVector3(this BattleGroupModel.Vector2 vec)
	{
		return ToVector3Pos(vec, 0f);
	}

    public static Vector3 ToVector3(this iVector2 vec)
    {
        return ToVector3Pos(vec, 0);
    }

    /// <summary>
    /// Unlike the one-argument ToVector3, these overloads with z skip ToVector3Pos and copy the
    /// coordinates directly.
    /// </summary>
    public static Vector3 ToVector3(this BattleGroupModel.Vector2 vec, float z)
	{
		return new Vector3 (vec.X, vec.Y, z);
	}

    public static Vector3 ToVector3(this iVector2 vec, int z)
    {
        return new Vector3(vec.X, vec.Y, z);
    }
}
