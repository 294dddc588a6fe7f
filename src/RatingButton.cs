/*
 * Makes buttons that share a tag act as one choice: a click gives each button with this tag this
 * button's NormalMaterial, then gives this one SelectedMaterial.
 */
using BattleGroupModel;
using UnityEngine;

public class RatingButton : MonoBehaviour 
{
    public int Rating;
    public RatingType RatingType;

    public Material NormalMaterial;
    public Material SelectedMaterial;

	// Use this for initialization
	void Start () 
    {
	}
	
    public void OnClick(OnClickInfo info)
    {
        var buttons = GameObject.FindGameObjectsWithTag(tag);
        foreach (var button in buttons)
        {
            button.renderer.material = NormalMaterial;
        }

        renderer.material = SelectedMaterial;
    }
}
