using UnityEngine;

/// <summary>
/// The script of the heart prefab: it drops from above the view onto the player, and touching the
/// player gives back one heart (100 HP), never past the full 300.
/// </summary>
public class Heart : MonoBehaviour {
    public float Speed = 3f;


    void Awake() {
        transform.position = SceneController.Player.transform.position
            + new Vector3(0, Camera.main.orthographicSize + 1, 0);
    }


    void Update() {
        transform.position = Vector3.MoveTowards(transform.position,
            SceneController.Player.transform.position, Speed * Time.deltaTime);
    }


    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject != SceneController.Player)
            return;
        SceneController.PlayerHP += 100;
        if (SceneController.PlayerHP > 300)
            SceneController.PlayerHP = 300;
        Destroy(gameObject);
    }
}
