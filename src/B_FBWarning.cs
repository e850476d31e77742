/*
 * When the Facebook component reports no publish permission, shows a warning text and one of three
 * language objects chosen by the system language: Portuguese, Spanish, or English for any other
 * language. When the permission is present, it changes nothing.
 */
using UnityEngine;

public class B_FBWarning : MonoBehaviour {
    public GameObject text;
    public GameObject pt,en,es;
	// Use this for initialization
	void Start () {
        if(FindObjectOfType<B_Facebook>().HasPublishActions) {
            return;
        }

        text.SetActive(true);
        
        if(Application.systemLanguage == SystemLanguage.Portuguese) {
            text.GetComponent<UnityEngine.UI.Text>().text = "Sua pontuação não está compartilhada para seus amigos!";
            pt.SetActive(true);
        }else if(Application.systemLanguage == SystemLanguage.Spanish) {
            text.GetComponent<UnityEngine.UI.Text>().text = "Su puntuación no se comparte a sus amigos!";
            es.SetActive(true);
        }else {
            text.GetComponent<UnityEngine.UI.Text>().text = "Your score is not shared with your friends!";
            en.SetActive(true);
        }
    }
}
