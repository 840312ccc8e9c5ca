/*
 * On Start, moves each listed button under contentPanel and resets its scale to 1. Assigning
 * transform.parent keeps the world scale, which changes localScale.
 */
using UnityEngine;

public class ListController : MonoBehaviour {

    public GameObject contentPanel;
    public GameObject[] buttons;

    void Start () {

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(true);
            buttons[i].transform.parent = contentPanel.transform;
			buttons [i].transform.localScale = Vector3.one;
        }
	}
	
	// Update is called once per frame
	void Update () {
	}
}
