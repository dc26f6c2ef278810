/*
 * Keeps one persistent object that gives each configured sound its own AudioSource, routed to a
 * single mixer group. Play and Stop look sounds up by name. When a main menu controller exists at
 * Awake, the "BG" sound starts and its source becomes the options controller's music source.
 */
using UnityEngine;
using UnityEngine.Audio;

public class EasyAudioUtility : MonoBehaviour
{
    public static EasyAudioUtility instance;
    public AudioMixerGroup mixerGroup;
    public EasyAudioUtility_Helper[] helper;


    void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        // Sources are added only by the surviving instance, one per helper, all on this
        // GameObject.
        foreach (EasyAudioUtility_Helper obj in helper)
        {
            obj.source = gameObject.AddComponent<AudioSource>();
            obj.source.clip = obj.clip;
            obj.source.loop = obj.loop;
            obj.source.outputAudioMixerGroup = mixerGroup;
        }
        
        if (FindObjectOfType<MainMenuController>())
        {
            Play("BG");

            if (FindObjectOfType<OptionsController_Game>())
            {
                foreach (EasyAudioUtility_Helper obj in helper)
                {
                    if (obj.name == "BG")
                    {
                        FindObjectOfType<OptionsController_Game>().musicSource = obj.source;
                    }
                }
            }
        }

    }


    public void Play(string sound)
    {
        // An unknown name leaves temp null, so the next line throws.
        EasyAudioUtility_Helper temp = System.Array.Find(helper, item => item.name == sound);

        // The variance is split around 1. For example, volume 0.8 with variance 0.2 gives a factor
        // in 0.9–1.1, so the volume lands between 0.72 and 0.88. Pitch works the same way.
        temp.source.volume = temp.volume * (1f + Random.Range(-temp.volumeVariance / 2f, temp.volumeVariance / 2f));
        temp.source.pitch = temp.pitch * (1f + Random.Range(-temp.pitchVariance / 2f, temp.pitchVariance / 2f));

        temp.source.Play();
    }

    public void Stop(string sound)
    {
        EasyAudioUtility_Helper temp = System.Array.Find(helper, item => item.name == sound);
        temp.source.Stop();
    }
}
