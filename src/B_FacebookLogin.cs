/*
 * Slides a login panel up from below the screen to the center, sized from the screen width. On the
 * first click after it arrives, the panel plays its slide in reverse, and once that exit finishes,
 * scene index 0 is loaded.
 */
using UnityEngine;

class B_FacebookLogin : MonoBehaviour{
    public Vector2 ScreenSize;
    private E_SmoothEffect
        effect;
    private bool pressed;

    void Start() {
		effect = GetComponent<E_SmoothEffect>();
        // ScreenSize holds the half-width and half-height, in world units, of the orthographic
        // main camera.
        ScreenSize.x = Camera.main.orthographicSize * Camera.main.aspect;
        ScreenSize.y = Camera.main.orthographicSize;
        //escalar
        float scale = ScreenSize.x * 0.185f;
        transform.localScale = new Vector3(scale, scale, 1);
        //configurar efeitos
        effect.startPos = new Vector3(0, -(ScreenSize.y + scale*4), 0);
        effect.endPos = Vector3.zero;
        effect.StartEffect();
    }

    void Update() {
        if(pressed && effect.IsFinished()) {
            Application.LoadLevel(0);
            return;
        }
        if(Input.GetMouseButtonDown(0) && effect.IsFinished()) {
            pressed = true;
            effect.Inverse(false);
            effect.StartEffect();
        }
    }
}
