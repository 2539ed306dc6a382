/*
 * Plays voice lines for battle events. Each public On... method picks a random clip name from that
 * event's serialized list and plays it through Sound2DManager, but only when the settings language
 * is RU. Clips load lazily from Resources and are cached in a per-event dictionary keyed by name,
 * so a clip that loads is not loaded again. A name whose clip fails to load is removed from its
 * list for the rest of this instance's life, and another name is tried. The singleton is built
 * from a Resources prefab on first access to Instance or Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePlayVoiceManager : MonoBehaviour
{
    /// <summary>
    /// Filled only by Init and never by Awake, so a copy already placed in a scene does not set it.
    /// </summary>
    private static GamePlayVoiceManager sInstance;

    [SerializeField]
    private List<string> mBattleBegin;
    [SerializeField]
    private List<string> mEnemyDestroyed;
    [SerializeField]
    private List<string> mFireOnShip;
    [SerializeField]
    private List<string> mFlooding;
    [SerializeField]
    private List<string> mEnemyTorpedoDetected;
    [SerializeField]
    private List<string> mCriticalDamage;
    [SerializeField]
    private List<string> mArmorPiercingShells;
    [SerializeField]
    private List<string> mHighExplosiveShells;
    [SerializeField]
    private List<string> mBoosterRepair;
    [SerializeField]
    private List<string> mBoosterSpeed;

    /// <summary>
    /// Each dictionary caches the clips already loaded for the list of the same name, keyed by clip
    /// name. They start empty and fill as lines are played.
    /// </summary>
    private Dictionary<string, AudioClip> mDicBattleBegin = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicEnemyDestroyed = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicFireOnShip = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicFlooding = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicEnemyTorpedoDetected = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicCriticalDamage = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicArmorPiercingShells = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicHighExplosiveShells = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicBoosterRepair = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioClip> mDicBoosterSpeed = new Dictionary<string, AudioClip>();

    public static GamePlayVoiceManager Instance
    {
        get
        {
            Init();
            return sInstance;
        }
    }

    public static void Init()
    {
        // Creat the instance if it's null.
        if (sInstance == null)
        {
            GamePlayVoiceManager prefab = Resources.Load<GamePlayVoiceManager>("VoiceManager");
            // The clone takes the prefab's name, so it appears without Unity's "(Clone)" suffix.
            sInstance = Instantiate(prefab);
            sInstance.name = prefab.name;
        }
    }

    void Awake()
    {
    }

    public void OnBattleBegin()
    {
        PlayRandomVoice(mBattleBegin, mDicBattleBegin);
    }

    public void OnEnemyDestroyed()
    {
        PlayRandomVoice(mEnemyDestroyed, mDicEnemyDestroyed);
    }

    public void OnFireOnShip()
    {
        PlayRandomVoice(mFireOnShip, mDicFireOnShip);
    }

    public void OnFlooding()
    {
        PlayRandomVoice(mFlooding, mDicFlooding);
    }

    public void OnEnemyTorpedoDetected()
    {
        PlayRandomVoice(mEnemyTorpedoDetected, mDicEnemyTorpedoDetected);
    }

    public void OnCriticalDamage()
    {
        PlayRandomVoice(mCriticalDamage, mDicCriticalDamage);
    }

    public void OnArmorPiercingShells()
    {
        PlayRandomVoice(mArmorPiercingShells, mDicArmorPiercingShells);
    }

    public void OnHighExplosiveShells()
    {
        PlayRandomVoice(mHighExplosiveShells, mDicHighExplosiveShells);
    }

    public void OnBoosterRepair()
    {
        PlayRandomVoice(mBoosterRepair, mDicBoosterRepair);
    }

    public void OnBoosterSpeed()
    {
        PlayRandomVoice(mBoosterSpeed, mDicBoosterSpeed);
    }

    private void PlayRandomVoice(List<string> list, Dictionary<string, AudioClip> dic)
    {
        // Any other language returns before a name is picked, so nothing loads or plays and no
        // list changes.
        if (GameData.Instance.GetSettings().CurrentLanguage() != Language.RU)
            return;

        string soundName = GetRandomSoundName(list);
        if (soundName == null)
            return;

        // A cached clip plays straight away without touching Resources.
        if (dic.ContainsKey(soundName))
        {
            Sound2DManager.Instance.PlayVoice(dic[soundName]);
        }
        else
        {
            // The path is the folder plus the bare list entry, for example "Sounds/Voice/ru/"
            // followed by the name.
            AudioClip soundClip = (AudioClip)Resources.Load(GetCurrentFolder() + soundName);
            if (soundClip == null)
            {
                // A missing clip removes every copy of its name and then retries. Each retry
                // shrinks the list, so the recursion ends once a clip loads, or once the list is
                // empty and GetRandomSoundName returns null.
                DeleteSoundName(list, soundName);
                PlayRandomVoice(list, dic);
            }
            else
            {
                dic[soundName] = soundClip;
                Sound2DManager.Instance.PlayVoice(soundClip);
            }
        }
    }

    private string GetRandomSoundName(List<string> list)
    {
        // An empty list yields null, which PlayRandomVoice treats as nothing to play.
        if (list.Count == 0)
            return null;

        return list[MyMath.GetRandomInt(0, list.Count - 1)];
    }

    private void DeleteSoundName(List<string> list, string name)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            // Stepping i back after RemoveAt re-checks the entry that slid into the removed slot,
            // so adjacent duplicates are all removed.
            if (list[i] == name)
            {
                list.RemoveAt(i);
                --i;
            }
        }
    }

    private string GetLanguage()
    {
        return "ru/";
    }

    private string GetPath()
    {
        return "Sounds/Voice/";
    }

    private string GetCurrentFolder()
    {
        // Together these give "Sounds/Voice/ru/". GetLanguage returns "ru/" whatever the settings
        // say.
        return GetPath() + GetLanguage();
    }

    private List<string> GetAllSounds()
    {
        // Gathers every name from all ten lists into one new list, in list order, keeping
        // duplicates.
        List<string> sounds = new List<string>();
        foreach (string sound in mBattleBegin)
            sounds.Add(sound);
        foreach (string sound in mEnemyDestroyed)
            sounds.Add(sound);
        foreach (string sound in mFireOnShip)
            sounds.Add(sound);
        foreach (string sound in mFlooding)
            sounds.Add(sound);
        foreach (string sound in mEnemyTorpedoDetected)
            sounds.Add(sound);
        foreach (string sound in mCriticalDamage)
            sounds.Add(sound);
        foreach (string sound in mArmorPiercingShells)
            sounds.Add(sound);
        foreach (string sound in mHighExplosiveShells)
            sounds.Add(sound);
        foreach (string sound in mBoosterRepair)
            sounds.Add(sound);
        foreach (string sound in mBoosterSpeed)
            sounds.Add(sound);
        return sounds;
    }

    private void CheckSounds(List<string> sounds, string language)
    {
        // Cross-checks one language folder against the names in both directions. Each clip with no
        // list entry and each list entry with no clip is logged as a separate error.
        AudioClip[] clips = Resources.LoadAll<AudioClip>(GetPath() + language + "/");
        List<AudioClip> clipsList = new List<AudioClip>(clips);

        foreach (AudioClip clip in clips)
        {
            int index = sounds.FindIndex(x => x == clip.name);
            if (index == -1)
                CSLog.LogError("Voice AudioClip is not in the VoiceManager: " + clip.name);
        }

        foreach (string sound in sounds)
        {
            int index = clipsList.FindIndex(x => x.name == sound);
            if (index == -1)
                CSLog.LogError("Invalid sound name in VoiceManager: " + sound);
        }
    }
}
