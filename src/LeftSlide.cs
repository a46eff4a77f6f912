/*
 * Logs every frame whether the attached UILabel has vertices.
 */
using UnityEngine;

public class LeftSlide : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
        Debug.Log(this.gameObject.GetComponent<UILabel>().hasVertices);
	}
}
