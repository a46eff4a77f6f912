using UnityEngine;

public class ParticleSpriteSheetAnimation : MonoBehaviour {
	/// <summary>
	/// Cells are read left to right, top row first.
	/// </summary>
	public int uvX = 4;// The number of cells on horizontal.
	public int uvY = 4;// The number of cells on vertical.
	public float fps = 24; // Frame rate.
	public int circle = 1; //Number Of Cycles
	int currentIndex = 0;
	float startTime ;
	Material material;
	private int currentCircle = 1;
	// Use this for initialization
	void Awake () {
		startTime = Time.time;
		material = gameObject.GetComponent<Renderer>().material;
		// One cell of the sheet in UV space; 4x4 gives 0.25 by 0.25, and the first cell is offset
		// (0, 0.75) because UV y starts at the bottom.
		Vector2 size = new Vector2(1.0f / uvX, 1.0f / uvY);
		int x = 0;
		int y = 0;
		Vector2 offset = new Vector2 (x * size.x, 1.0f - size.y - y * size.y);
		material.SetTextureOffset("_MainTex", offset);
		material.SetTextureScale("_MainTex", size);
	}
	
	// Update is called once per frame
	void Update () {
		int frame = Mathf.FloorToInt((Time.time - startTime) * fps);
        // Cycle count from the frame index; with 16 cells, frames 0 to 15 give 1 and frame 16
        // gives 2, so updates stop after circle full cycles.
        currentCircle = frame / (uvX * uvY) + 1;
        if (currentCircle <= circle) {
            if (frame % (uvX * uvY) != currentIndex)
            {
                currentIndex = frame % (uvX * uvY);
                Vector2 size = new Vector2(1.0f / uvX, 1.0f / uvY);
                int x = frame % uvX;
                // Not wrapped per cycle, so in later cycles y passes the last row; with 4x4, frame
                // 16 gives y 4.
                int y = frame / uvX;
                // Create offset from index.
                Vector2 offset = new Vector2(x * size.x, 1.0f - size.y - y * size.y);
                // Apply to material
                material.SetTextureOffset("_MainTex", offset);
                material.SetTextureScale("_MainTex", size);
            }
        }
	}
}
