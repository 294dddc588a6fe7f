using UnityEngine;

public class LevelDescription : MonoBehaviour {

    TextMesh textMesh;
	// Use this for initialization
	void Start ()
    {
        this.textMesh = this.GetComponent<TextMesh>();

	}

	// Update is called once per frame
	void Update ()
    {
	
	}

    internal void SetText(string levelDescription)
    {
        // "~~" in the text marks a line break, so "A~~B" shows on two lines.
        this.textMesh.text = levelDescription.Replace("~~", System.Environment.NewLine);
    }
}
