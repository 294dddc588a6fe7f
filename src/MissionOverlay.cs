/*
 * Shows the current score share as a whole-number percentage on this object's TextMesh, refreshed
 * every frame.
 */
using BattleGroupModel;
using UnityEngine;

public class MissionOverlay : MonoBehaviour
{
    private TextMesh textMesh;
    private GameWorldView gameWorld;

	// Use this for initialization
	void Start ()
	{
	    textMesh = GetComponent<TextMesh>();
        gameWorld = GameWorldView.GameWorldStatic;
	}
	
	// Update is called once per frame
	void Update () 
    {
	    // Nothing is drawn until both the static score store and the world view exist.
	    if (GameWorld.Scores == null || gameWorld == null)
	    {
	        return;
	    }

	    var scores = GameWorld.Scores;
        // A share of 0.756 becomes 75.6 and is shown with no decimals, as "(76)".
        textMesh.text = string.Format("({0:0.})", scores.GetPercentage(gameWorld.World.TotalPoints) * 100);
	}
}
