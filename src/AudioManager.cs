/*
 * Turns game events into notes on a HelmController synth found on the same object. Each note
 * number is minNote, plus twelve per octave, plus a semitone offset taken from scale. A public
 * play method only sounds its note when the synth exists and the player's Sound layer toggle is
 * on. The collect-star jingle is not played at once: a DOTween sequence schedules its notes over
 * time.
 */
using UnityEngine;
using AudioHelm;
using DG.Tweening;

public class AudioManager : MonoBehaviour
{
    private HelmController synth;
    /// <summary>
    /// The first AudioManager to wake becomes the shared instance. Later ones keep running but
    /// cannot be reached through Instance.
    /// </summary>
    private static AudioManager instance;
    public int[] scale = new int[] { 0, 2, 4, 7, 9 };
    public int minNote = 24;

    public float maxSize = 10.0f;
    public float noteLength = 0.1f;

    public float maxSpeed = 1;

    public static AudioManager Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }
            return null;
        }
    }
    void Awake()
    {
        if (instance == null)
            instance = this;

        synth = GetComponent<HelmController>();
    }

    private bool AudioOn
    {
        get
        {
            // Read on every call, so switching sound off or on takes effect on the next note.
            return PlayerDataManager.playerData.AudioLayerToggle[LanreTiaAudioController.EAudioLayer.Sound];
        }
    }

   float GetCollisionStrength(Collision collision)
    {
        Vector3 normal = collision.contacts[0].normal;
        Vector3 project = Vector3.Project(collision.relativeVelocity, normal);
        float projectMagnitude = project.magnitude;

        // Only the part of the velocity along the first contact normal counts, so glancing hits
        // give weaker values. Dividing by maxSpeed and clamping maps the result to 0..1.
        return Mathf.Clamp(projectMagnitude / maxSpeed, 0, 1); 
    }

    int GetNote()
    {
        float size = transform.localScale.x;
        // Smaller objects sound higher. With maxSize 10 and an x scale of 2.5, log2(4) = 2, so
        // octave 2 and scale index 0 give 24 + 24 + 0 = 48. Scales at or above maxSize clamp to 0
        // and give minNote.
        float noteLog = Mathf.Max(0, Mathf.Log(maxSize / (size), 2));
        int octLog = (int)noteLog;
        // The fractional part of the octave picks a scale step. Because that fraction is below 1,
        // the index stays below scale.Length.
        int scaleIndex = (int)(scale.Length * (noteLog - octLog));
        return minNote + octLog * 12 + scale[scaleIndex];
    }


    public void playBlockKillSound(float percent)
    {
        // Random.Range with ints excludes its upper bound, so the octave is 3, 4 or 5.
        int oct = UnityEngine.Random.Range(3, 6);
        int scaleIndex = UnityEngine.Random.Range(0, scale.Length);
        int note = minNote + oct * 12 + scale[scaleIndex];
        if (synth  && AudioOn)
        {
            synth.NoteOn(note, 0.6f, 0.5f);
        }
    }

    public void playBlockHitSound(float percent)
	{
		int playingOctave = 2;
		// Invincibility raises the hit sound by one octave.
		if (MainLoop.Instance.invincible)
		{
			playingOctave++;
		}
        int note = randomNote(playingOctave);
		if ( synth  && AudioOn)
        {
            synth.NoteOn(note, 0.5f, 0.1f);
        }
    }

	int randomNote(int playOctave)
	{
		int scaleIndex = UnityEngine.Random.Range(0, scale.Length);

		return minNote + playOctave * 12 + scale[scaleIndex];
	}

	int getNote(int playOctave, int scaleNote)
	{
		// Indices past the end of the table reuse its last entry instead of going out of range.
		scaleNote = scaleNote < scale.Length ? scaleNote : scale.Length - 1;

		return minNote + playOctave * 12 + scale[scaleNote];
	}

	public void playScoreNote(int i)
	{
        if ( synth  && AudioOn)
		{
			// With minNote 24, i = 0 plays note 48, and each step of i raises it one semitone.
			synth.NoteOn(minNote * 2 + i, 0.2f, 0.05f);
		}
    }

	public void playCollectItem()
	{
        if ( synth  && AudioOn)
		{
			synth.NoteOn(randomNote(1), 1, 1.5f);
		}
	}

	public void playCollectStar()
	{
        if (synth  && AudioOn)
        {
            Sequence s = DOTween.Sequence();
            // Plays five notes 0.14 s apart. With the default five-entry scale the steps are 2, 3
            // and 4, then clamp to 4 and 4. Volume rises from about 0.51 to about 0.74.
            for (int i = 2; i < 7; i++)
            {
                // These are declared inside the loop so each callback captures its own copies
                // rather than the loop's final values.
                int oct = 1;
                int scaleStep = i;
                float volume = 0.4f + i * .4f / 7f;

                s.AppendCallback(() => { synth.NoteOn(getNote(oct, scaleStep), volume, .14f); })
                    .AppendInterval(.14f);
            }

            s.Play();
        }
    }

    public void playSetSoundOn()
	{
        playCollectStar();

        if (synth  && AudioOn)
		{
			synth.NoteOn(randomNote(4), 1, 1.5f);
		}
	}
}
