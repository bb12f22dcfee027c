using UnityEngine;

public class Scene_04_1 : MonoBehaviour
{
    public AudioSource carSound;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaySceneSound()
    {
        // Plays only with sound effects on, after a 1.5 s delay.
        if(AudioManager.GetInstance().isSFXOn)
            carSound.PlayDelayed(1.5f);
    }
}
