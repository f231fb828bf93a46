/*
 * When the player enters this object's trigger, it plays the object's sound and hands the object
 * to PlayerController.DestroyOrCollectObject.
 */
using UnityEngine;

/// <summary>
/// Скрипт, в котором реализуется столкновения игрока с объектом
/// </summary>
public class CollectOrDestroy : MonoBehaviour {
    
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == PlayerController.PLAYER_TAG && gameObject.tag != FieldController.INACTIVE_OBJ_TAG){
            SoundControl.TryPlaySoundStatic(gameObject);
            PlayerController controller = collision.gameObject.GetComponent<PlayerController>();
            controller.DestroyOrCollectObject(gameObject);
            // Retagging the object as inactive stops later trigger entries from collecting it
            // again.
            gameObject.tag = FieldController.INACTIVE_OBJ_TAG;
        }
    }
}
