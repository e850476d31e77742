/*
 * Hint that B_GameCore shows during a tutorial pause. It sizes itself to 6.5% of the view's
 * half-width, then starts its smooth effect to shrink from full size to 75%.
 */
using UnityEngine;

public class B_Mahoe : MonoBehaviour {

    private E_SmoothEffect effect;
    private Vector2 screenSize;

	void Start () {
        screenSize.x = Camera.main.orthographicSize * Camera.main.aspect;
        screenSize.y = Camera.main.orthographicSize;

        float scale = screenSize.x * 0.065f;

        transform.localScale = new Vector3(scale, scale, 1);

        effect = GetComponent<E_SmoothEffect>();
        effect.startScale = new Vector3(scale, scale, 1);
        effect.endScale = new Vector3(scale * 0.75F, scale * 0.75F, 1);

        effect.StartEffect();

	
	}
}
