/*
 * Handles a yes/no dialog by comparing the EventSystem's selected object to the Yes and No buttons
 * found in Start. Yes hides the canvas and shows a rewarded video; No plays a click and hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Sure : MonoBehaviour {
    public static GameObject Yes;
    public static GameObject No;

    void Start() {
        Yes = GameObject.Find("[UI] Sure/Yes");
        No = GameObject.Find("[UI] Sure/No");
    }

    public void ButtonPressed() {
        GameObject selected = EventSystem.current.currentSelectedGameObject;

        if (selected == Yes) {
            GetComponent<Canvas>().enabled = false;
            Ads.ShowRewardedVideo();
        }
        else if (selected == No) {
            SceneController.SController.PlaySound("menu_click");
            GetComponent<Canvas>().enabled = false;
        }
    }
}
