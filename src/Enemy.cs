using UnityEngine;

/// <summary>
/// The script of the Enemy prefabs, each with its own Speed and Reward. It walks in from a random
/// side to the player; the beam kills it for its reward, and reaching the player costs one heart
/// (100 HP) and gives nothing.
/// </summary>
public class Enemy : MonoBehaviour {
    public float Speed = 2f;
    public int Reward = 10;


    void Awake() {
        // It starts one unit past the edge of the camera's view, on the line the player stands on
        // (y 0), facing the player.
        float side = Random.Range(0, 2) == 0 ? -1 : 1;
        Camera view = Camera.main;
        transform.position = new Vector3(side * (view.orthographicSize * view.aspect + 1), 0, 0);
        GetComponent<SpriteRenderer>().flipX = side > 0;
    }


    void Update() {
        // Enemies left by a return to the menu stand still there, and all wait while the player is
        // dead, so that Continue finds them where they were.
        if (MainMenu.InMain || SceneController.IsGameOver)
            return;
        Vector3 target = new Vector3(SceneController.Player.transform.position.x, transform.position.y, 0);
        transform.position = Vector3.MoveTowards(transform.position, target, Speed * Time.deltaTime);
    }


    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject == SceneController.Blast)
            Kill();
        else if (other.gameObject == SceneController.Player) {
            SceneController.PlayerHP -= 100;
            Destroy(gameObject);
        }
    }


    public void Kill() {
        SceneController.Points += Reward;
        MainMenu.InGamePoints.text = "" + SceneController.Points;
        MainMenu.PointsText.text = "" + SceneController.Points;
        Destroy(gameObject);
    }
}
