/*
 * Central audio player: on Start it finds the MUSIC and AMBIENCE sources, adds five AudioSources
 * to its own GameObject and loads the clips from Resources, storing most of them in static fields.
 * Gameplay code then calls the static methods, which route one-shot clips to those sources by
 * name, by free source, by pitch or by distance from the player, while the instance methods drive
 * the music, ambience and sound-effect volume sliders. The static sources are set only in Start,
 * so the static play methods need a SoundManager to have started first, and a second instance
 * would replace them.
 */
using UnityEngine.Audio;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    public Slider musicSlider;
    public Slider ambienceSlider;
    public Slider soundSlider;

    public float musicVolume = 1;
    public float ambienceVolume = 1;
    public float soundVolume = 1;

    private AudioSource musicSource;
    private AudioSource ambienceSource;

    public static AudioClip pickupSound;
    private static AudioClip dropSound;
    public static AudioClip rejectSound;
    private static AudioClip breakSound;
    private static AudioClip wooshSound;
    private static AudioClip grass_1;
    private static AudioClip grass_2;
    private static AudioSource source1;
    private static AudioSource source2;
    private static AudioSource source3;
    private static AudioSource source4;
    private static AudioSource source5;
    private static AudioClip switch_ui;
    private static AudioClip switch_option;
    private static AudioClip equip;
    private static AudioClip damage_hit;
    private static AudioClip rat_squeak;
    private static AudioClip man_hit;
    private static AudioClip eat;
    private static AudioClip drink;
    private static AudioClip smelt;
    private static AudioClip smith;
    private static AudioClip levelup_0;
    private static AudioClip levelup_1;
    private static AudioClip unequip;

    public GameObject music;
    public GameObject birdSounds;

    static Dictionary<string, int> tx;
    // Start is called before the first frame update
    void Start()
    {
        // Plays the SoundBank pickup clip whenever the player's inventory raises OnPickup.
        Singleplayer.GetPlayer().GetComponent<Inventory>().OnPickup += PlayPickupSound;

        music = GameObject.Find("MUSIC");
        birdSounds = GameObject.Find("AMBIENCE");

        musicSource = music.GetComponent<AudioSource>();
        ambienceSource = birdSounds.GetComponent<AudioSource>();

        // Roles, as used below: source1 and source2 take general one-shots, source3 is the quiet
        // high-pitched source for grass steps and PlayHighPitchSound, source4 plays at a set or
        // random pitch and catches overflow from PlaySound, and source5 plays distance-scaled
        // sounds.
        source1 = gameObject.AddComponent<AudioSource>();
        source2 = gameObject.AddComponent<AudioSource>();
        source3 = gameObject.AddComponent<AudioSource>();
        source4 = gameObject.AddComponent<AudioSource>();
        source5 = gameObject.AddComponent<AudioSource>();
        // source5's volume is overwritten by each Play3DSound call.
        source5.volume = 1; // 1
        // A pitch of 3 plays clips three times as fast and higher, at a tenth of the volume until
        // volumeControl changes it.
        source3.volume = 0.1f;
        source3.pitch = 3f;

        // 2D audio sources
        pickupSound = (AudioClip)Resources.Load("Sounds/custom/pickup");
        dropSound = (AudioClip)Resources.Load("Sounds/custom/drop");
        rejectSound = (AudioClip)Resources.Load("Sounds/negative_2_converted");
        breakSound = (AudioClip)Resources.Load("Sounds/drop");
        wooshSound = (AudioClip)Resources.Load("Sounds/woosh");
        grass_1 = (AudioClip)Resources.Load("Sounds/grass_1");
        grass_2 = (AudioClip)Resources.Load("Sounds/grass_2");
        switch_ui = (AudioClip)Resources.Load("Sounds/inventory/cloth");
        switch_option = (AudioClip)Resources.Load("Sounds/custom/menu_select");
        equip = (AudioClip)Resources.Load("Sounds/custom/equip");
        damage_hit = (AudioClip)Resources.Load("Sounds/NPC/beast/mnstr1");
        rat_squeak = (AudioClip)Resources.Load("Sounds/NPC/rat/squeak");
        man_hit = (AudioClip)Resources.Load("Sounds/NPC/man/hit");
        smith = (AudioClip)Resources.Load("Sounds/crafting/craft");
        smelt = (AudioClip)Resources.Load("Sounds/crafting/furnace");
        levelup_0 = (AudioClip)Resources.Load("Sounds/skills/levelup_0");
        levelup_1 = (AudioClip)Resources.Load("Sounds/skills/levelup_1");
        unequip = (AudioClip)Resources.Load("Sounds/custom/unequip");
        eat = (AudioClip)Resources.Load("Sounds/custom/eating");
        drink = (AudioClip)Resources.Load("Sounds/custom/bubbles");
    }

    public void SwitchAmbience(AudioClip newAmbience)
    {
        // A null clip stops the ambience; passing the clip already set leaves it playing without a
        // restart.
        if(newAmbience != null)
        {
            if (newAmbience != ambienceSource.clip)
            {
                ambienceSource.Stop();
                ambienceSource.clip = newAmbience;
                ambienceSource.Play();
            }
        } else
        {
            StopAmbience();
        }
        
    }

    public void StopAmbience()
    {
        ambienceSource.Stop();
        // Clearing the clip means a later SwitchAmbience with the previous clip counts as a change
        // and starts it again.
        ambienceSource.clip = null;
    }

    internal static void PlayRandomPitch(AudioClip audioClip)
    {
        // The pitch lies between half and double speed and stays on source4 until something sets
        // it again.
        source4.pitch = UnityEngine.Random.Range(0.5f, 2f);
        source4.PlayOneShot(audioClip);
    }

    public static void PlaySound(AudioClip audioClip)
    {
        // Tries source1, then source2, and only if both are busy falls back to source4, which
        // keeps whatever pitch PlayRandomPitch or the pitched PlaySound last set.
        if (!source1.isPlaying)
        {
            source1.PlayOneShot(audioClip);
        } else
        {
            if (!source2.isPlaying)
            {
                source2.PlayOneShot(audioClip);
            } else
            {
                source4.PlayOneShot(audioClip);
            }
        }
    }

    public static void Play3DSound(AudioClip audioClip, GameObject source)
    {
        // Uses cutOffRate 1, so the sound fades to silence at 25 units from the player.
        Play3DSound(audioClip, source, 1);
    }

    public static void Play3DSound(AudioClip audioClip, GameObject source, int cutOffRate)
    {
        // Uses a base volume of 1.
        Play3DSound(audioClip, source, cutOffRate, 1);
    }

    /// <summary>
    /// The falloff uses Vector2.Distance, so z is ignored. The scale is baseVolume - distance / (25 /
    /// cutOffRate). For example, with baseVolume 1, cutOffRate 1 and distance 10, the scale is 1 - 0.4
    /// = 0.6, and the sound is silent from 25 units. With cutOffRate 2 it is silent from 50.
    /// PlayOneShot multiplies this scale by source5.volume, which is also baseVolume. A cutOffRate of
    /// 0 divides to infinity and gives no falloff.
    /// </summary>
    public static void Play3DSound(AudioClip audioClip, GameObject source, int cutOffRate, float baseVolume)
    {
        source5.volume = baseVolume;

        float volume = source5.volume; // 1 is the max usable value

        // Based on how far the player is from the sound source
        float distance = Vector2.Distance(source.transform.position, Singleplayer.GetPlayer().transform.position);
        volume -= distance / (25f / cutOffRate); // increase cutOffRate to play from a further distance

        // At or past the cut-off distance the computed volume is zero or negative and nothing is
        // played.
        if (volume > 0)
        {
            source5.PlayOneShot(audioClip, volume);
        }
        
    }

    public static void PlayHighPitchSound(AudioClip audioClip)
    {
        // Volume and pitch come from source3's settings from Start and volumeControl.
        source3.PlayOneShot(audioClip);
    }

    public static void PlaySound(AudioClip audioClip, float pitch)
    {
        // As in PlayRandomPitch, the pitch stays on source4, so the one-shot plays at it to its end.
        source4.pitch = pitch;
        source4.PlayOneShot(audioClip);
    }

    public void UpdateSliders() // This should be called when opening the menu window
    {
        musicSlider.value = musicVolume;
        ambienceSlider.value = ambienceVolume;
        soundSlider.value = soundVolume;
    }

    /// <summary>
    /// Sets the sound-effect volume on sources 1, 2, 3 and 4 but not source5, whose volume
    /// Play3DSound sets per call; source3 gets a third, so a slider value of 0.6 gives it 0.2.
    /// </summary>
    public void volumeControl(float volume)
    {
        source1.volume = volume;
        source2.volume = volume;
        source4.volume = volume;
        source3.volume = volume / 3; // Do not give too much damn volume boyyy
        soundVolume = volume;
    }

    public void musicControl(float volume)
    {
        musicSource.volume = volume;
        musicVolume = volume;
    }

    public void ambienceControl(float volume)
    {
        // The stored ambienceVolume keeps the unscaled slider value so UpdateSliders shows what
        // the user chose; for example 0.8 on the slider plays at 0.4.
        ambienceSource.volume = volume / 2; // Because bird songs are too high
        ambienceVolume = volume;
    }

    /// <summary>
    /// Maps a sound name to a clip and source, returning true once it is started; an unknown name
    /// logs a warning and returns false.
    /// </summary>
    public static bool PlayAudio(string audio)
    {
        switch (audio)
        {
            case "pickup":
                source1.PlayOneShot(pickupSound);
                break;
            case "drop":
                source1.PlayOneShot(dropSound);
                break;
            case "reject":
                source2.PlayOneShot(rejectSound);
                break;
            case "break":
                source1.PlayOneShot(breakSound);
                break;
            case "woosh":
                source2.PlayOneShot(wooshSound);
                break;
            case "grass_1":
                source3.PlayOneShot(grass_1);
                break;
            case "grass_2":
                source3.PlayOneShot(grass_2);
                break;
            case "switch_ui":
                source2.PlayOneShot(switch_ui);
                break;
            case "switch_option":
                source2.PlayOneShot(switch_option);
                break;
            case "equip":
                source2.PlayOneShot(equip);
                break;
            case "damage_hit":
                source2.PlayOneShot(damage_hit);
                break;
            case "rat_squeak":
                source2.PlayOneShot(rat_squeak);
                break;
            case "smelt":
                source2.PlayOneShot(smelt);
                break;
            case "smith":
                source2.PlayOneShot(smith);
                break;
            case "levelup":
                // Both level-up clips start on source2 at the same moment, since PlayOneShot
                // layers clips instead of replacing them.
                source2.PlayOneShot(levelup_0);
                source2.PlayOneShot(levelup_1);
                break;
            case "unequip":
                source2.PlayOneShot(unequip);
                break;
            case "man_hit":
                source2.PlayOneShot(man_hit);
                break;
            case "eat":
                source2.PlayOneShot(eat);
                break;
            case "drink":
                source2.PlayOneShot(drink);
                break;
            default:
                Debug.LogWarning("Audio " + audio + " was not properly played.");
                return false;
        }

        return true;
    }

    private void PlayPickupSound()
    {
        // Uses the clip from the scene's SoundBank, not the static pickupSound loaded in Start.
        SoundManager.PlaySound(FindObjectOfType<SoundBank>().pickupSound);
    }
}
