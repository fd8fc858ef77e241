/*
 * Plays the game's music and one-shot effects through two AudioSources, with a static on/off flag
 * for each. The first instance to wake is kept across scene loads and stored in Instance, while
 * any later one destroys its own object. Each public effect method routes its clip through Play,
 * which drops it while SFXOn is false. The toggles flip a flag and save it as 1 or 0 in
 * PlayerPrefs.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public static bool SFXOn;
    public static bool BGMOn;

    public AudioSource bgmSource;
    public AudioSource sfxSource;

    public AudioClip bgm;
    public AudioClip gooou;
    public AudioClip jellySpawn;
    public AudioClip jellyPop;
    public AudioClip jellyHorizontal;
    public AudioClip jellyVertical;
    public AudioClip jellySame;
    public AudioClip itemSpawn;
    public AudioClip buttonPressed;
    public AudioClip changedCharacterSuccess;
    public AudioClip getEmblem;
    public AudioClip whenCanRespawn;
    public AudioClip whenDie;
    public AudioClip playerMoveSound;
    public AudioClip jellyGet;
    public AudioClip jellyShoot;

    static bool created = false;

    void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            // Returns before Instance is set, so Instance keeps pointing at the first manager.
            Destroy(gameObject);
            return;
        }
        Instance = GetComponent<SoundManager>();
    }

    void Start()
    {
        BGMPlay();
    }

    public void SetSFX()
    {
        SFXOn = !SFXOn;
        PlayerPrefs.SetInt("sfx", SFXOn ? 1 : 0);
    }

    public void SetBGM()
    {
        // Only flips the flag and saves it; the music changes when BGMPlay runs next.
        BGMOn = !BGMOn;
        PlayerPrefs.SetInt("bgm", BGMOn ? 1 : 0);
    }

    public void BGMPlay()
    {
        // With BGMOn false, which is its default until something sets it, the music source is
        // stopped instead.
        if (BGMOn)
        {
            bgmSource.clip = bgm;
            bgmSource.loop = true;
            bgmSource.Play();
        }
        else
        {
            bgmSource.Stop();
        }
    }

    void Play(AudioClip clip)
    {
        if (SFXOn)
        {
            sfxSource.PlayOneShot(clip);
        }
    }

    public void Gooou() { Play(gooou); }
    public void JellySpawn() { Play(jellySpawn); }
    public void JellyPop() { Play(jellyPop); }
    public void JellyHorizontal() { Play(jellyHorizontal); }
    public void JellyVertical() { Play(jellyVertical); }
    public void JellySame() { Play(jellySame); }
    public void ItemSpawn() { Play(itemSpawn); }
    public void ButtonPressed() { Play(buttonPressed); }
    public void ChangedCharacterSuccess() { Play(changedCharacterSuccess); }
    public void GetEmblem() { Play(getEmblem); }
    public void WhenCanRespawn() { Play(whenCanRespawn); }
    public void WhenDie() { Play(whenDie); }
    public void PlayerMoveSound() { Play(playerMoveSound); }
    public void JellyGet() { Play(jellyGet); }
    public void JellyShoot() { Play(jellyShoot); }
}
