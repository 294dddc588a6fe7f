/*
 * One entry in the resolution list: it holds a screen resolution and its label, swaps its image
 * material when selected, consumes presses and, on release, makes itself the current choice of the
 * resolution screen.
 */
using UnityEngine;
using JsonFx;

public class ResolutionButton : MonoBehaviour
{
	public Resolution Resolution { get; set; }

	public TextMesh TextMesh;

	public ResolutionSelect ResolutionScreen;

	public GameObject Image;
	public Material NormalMaterial;
	public Material SelectedMaterial;

	private void Start()
	{
	
	}

	private void Update()
	{
	
	}

	private void OnClick(OnClickInfo info)
	{
		info.Consumed = true;
	}

	private void OnUp(OnUpInfo info)
	{
		ResolutionScreen.SetCurrentButton(this);
	}

	internal void SetText(string text)
	{
		TextMesh.text = text;
	}

	internal void Unselect()
	{
		Image.renderer.material = NormalMaterial;
	}

	internal void Select()
	{
		Image.renderer.material = SelectedMaterial;
	}
}
