/*
 * Randomizes a float or int value in place: with probability ShuffleProb the value is replaced, by
 * Default with probability DefaultProb or otherwise by a random value between Min and Max; if not
 * replaced it is left as is.
 */
using UnityEngine;

public class Shuffler {
    public float ShuffleProb;
    public float DefaultProb;
    public float Default;
    public float Min;
    public float Max;

    public Shuffler(float shuffleProb, float defaultProb, float defaultValue, float min, float max)
    {
        ShuffleProb = Mathf.Clamp01(shuffleProb);
        DefaultProb = Mathf.Clamp01(defaultProb);
        // Default is clamped into range, but Min and Max are stored without checking their order.
        Default = Mathf.Clamp(defaultValue, min, max);
        Min = min;
        Max = max;
    }

    public void Shuffle(ref float target)
    {
        if (Random.Range(0, 1f) > ShuffleProb) {
            target = target;
        }
        else if (Random.Range(0, 1f) < DefaultProb) {
            target = Default;
        }
        else  {
            target = Random.Range(Min, Max);
        }
    }

    public void Shuffle(ref int target)
    {
        if (Random.Range(0, 1f) > ShuffleProb) {
            target = target;
        }
        else if (Random.Range(0, 1f) < DefaultProb) {
            target = Mathf.RoundToInt(Default);
        }
        else  {
            target = Mathf.RoundToInt(Random.Range(Min, Max));
        }
    }
}
