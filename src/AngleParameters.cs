/*
 * Value animates one float between min and max. While toggle is on, Update advances a phase t,
 * wrapped to [0, 1), and an unwrapped phase longT by frame time over period. Return turns those
 * phases into a value using the ParamMode shape. Randomize rerolls min, max and period and may
 * flip toggle, and bakeLast saves Return into lastVal.
 */
using UnityEngine;
using System;

public enum CircularFunction
{
    Sine,
    Triangle,
    Square,
    Sawtooth,
    ReverseSawtooth
};

public class Value
{
    float defaultMin;
    float defaultMax;
    float defaultPeriod;
    float min, max, period;
    /// <summary>
    /// t is the wrapped phase used by the periodic shapes. longT never wraps, so the Perlin modes
    /// keep sampling new noise. lastT and lastLongT hold the phases from before the latest Update.
    /// </summary>
    float t, longT, lastT, lastLongT;
    ParamMode mode;
    public bool toggle;
    /// <summary>
    /// Each Vector2 is the (low, high) range that Randomize draws a new min, max or period from.
    /// </summary>
    Vector2 minRand, maxRand, periodRand;
    bool toggleAble;
    /// <summary>
    /// For FractalPerlin, x is truncated to the octave count, y is the lacunarity and z is the
    /// persistence.
    /// </summary>
    Vector3 fracP;
    public float lastVal;

    public Value(float defaultMinI, float defaultMaxI, float defaultPeriodI,
        ParamMode defaultMode, float defaultPhase,
        Vector2 minRandI, Vector2 maxRandI, Vector2 periodRandI, Vector3 fracPI,
        bool toggleAbleI)
    {
        min = defaultMin = defaultMinI;
        max = defaultMax = defaultMaxI;
        period = defaultPeriod = defaultPeriodI;
        mode = defaultMode;
        // Only the fractional part of the phase is kept, so a phase of 1.25 starts a quarter of
        // the way into the cycle.
        t = defaultPhase % 1.0f;
        longT = defaultPhase % 1.0f;
        lastT = t;
        lastLongT = longT;
        toggle = false;
        fracP = fracPI;
        toggleAble = toggleAbleI;
        lastVal = Return();

        minRand = minRandI;
        maxRand = maxRandI;
        periodRand = periodRandI;

    }

    public void Update()
    {
        // With toggle off the phases stay frozen and Return keeps giving the same value. Toggle
        // starts false and changes only through Randomize or outside code.
        if (!toggle) { return; }
        lastT = t;
        lastLongT = longT;

        // One cycle lasts period seconds: with period 2 and a 0.5 s frame, t gains 0.25.
        t += (Time.deltaTime / period);
        t %= 1.0f;

        longT += (Time.deltaTime / period);
    }

    public float Return()
    {
        float range = max - min;
        float returnVal = 0;
        switch (mode)
        {
            case (ParamMode.Sine):
                // This is an inverted cosine, giving min at t 0, max at t 0.5 and min again at t
                // 1. For example, min 0, max 10 and t 0.25 give 5.
                returnVal = min + (range / 2.0f) + (range / 2.0f) * (-Mathf.Cos(t * 2 * Mathf.PI));
                break;
            case (ParamMode.Linear):
                returnVal = (min + (t * range));
                break;
            case (ParamMode.QuadIn):
                returnVal = (min + (t * t * range));
                break;
            case (ParamMode.QuadOut):
                returnVal = (min + (((2.0f * t) - (t * t)) * range));
                break;
            case (ParamMode.Triangle):
                returnVal = (min + (range * (1.0f - Mathf.Abs(1.0f - 2 * t))));
                break;
            case (ParamMode.Square):
                if (t < 0.5f)
                {
                    returnVal =  min;
                }
                else
                {
                    returnVal = max;
                }
                break;
            case (ParamMode.Perlin):
                returnVal = (min + (Mathf.PerlinNoise(0, longT) * range));
                break;
            case (ParamMode.FractalPerlin):
                returnVal = getFracPerl(min, range, longT, (int)fracP.x, fracP.y, fracP.z);
                break;
            default:
                // Any mode outside the cases above gives the midpoint of the range.
                returnVal = min + (range / 2.0f);
                break;
        }
        return returnVal;
    }

    public void bakeLast()
    {
        lastVal = Return();
    }

    /// <summary>
    /// Sums octaves of noise, raising the frequency by lac and scaling the weight by pers each
    /// time, then divides by the total weight to keep the single-octave scale. With 3 octaves, lac
    /// 2 and pers 0.5, samples at longT, 2·longT and 4·longT get weights 1, 0.5 and 0.25, and the
    /// sum is divided by 1.75.
    /// </summary>
    float getFracPerl(float min, float amp, float longT,
        int octaves, float lac, float pers)
    {
        float p = Mathf.PerlinNoise(0, longT);
        float amplitude = 1;
        float sum = 1;
        float frequ = 1;
        int i = 1;
        while(i < octaves)
        {
            frequ *= lac;
            amplitude *= pers;
            sum += amplitude;
            p += (Mathf.PerlinNoise(0, longT * frequ) * amplitude);
            i++;
        }
        p /= sum;
        return min + p * amp;
    }

    /// <summary>
    /// min, max and period are each rerolled with chance randomProb. A reroll takes the default
    /// with chance defaultProb and otherwise draws uniformly from its range. A '*' goes before each
    /// rerolled value in the text, as in "name: *0.2, 1, *3.5, True".
    /// </summary>
    public string Randomize(string name, float randomProb, float defaultProb,
        float toggleProb)
    {
        string returnString = name + ": ";
        if (UnityEngine.Random.Range(0f, 1f) < randomProb)
        {
            if (UnityEngine.Random.Range(0f, 1f) < defaultProb)
            {
                min = defaultMin;
            }
            else
            {
                min = UnityEngine.Random.Range(minRand.x, minRand.y);
            }
            returnString += "*";
        }
        returnString += min;
        returnString += ", ";
        if (UnityEngine.Random.Range(0f, 1f) < randomProb)
        {
            if (UnityEngine.Random.Range(0f, 1f) < defaultProb)
            {
                max = defaultMax;
            }
            else
            {
                max = UnityEngine.Random.Range(maxRand.x, maxRand.y);
            }
            returnString += "*";
        }
        returnString += max;
        returnString += ", ";
        if (UnityEngine.Random.Range(0f, 1f) < randomProb)
        {
            if (UnityEngine.Random.Range(0f, 1f) < defaultProb)
            {
                period = defaultPeriod;
            }
            else
            {
                period = UnityEngine.Random.Range(periodRand.x, periodRand.y);
            }
            returnString += "*";
        }
        returnString += period;
        returnString += ", ";
        // The toggle flips only for toggleAble values, but the random number is drawn either way.
        if (UnityEngine.Random.Range(0f, 1f) < toggleProb && toggleAble)
        {
            toggle = !toggle;
            returnString += "*";
        }
        returnString += toggle;
        return returnString;
    }

    /// <summary>
    /// Makes the same rerolls in the same order as the overload above, without building the summary
    /// text.
    /// </summary>
    public void Randomize(float randomProb, float defaultProb,
        float toggleProb)
    {
        if (UnityEngine.Random.Range(0f, 1f) < randomProb)
        {
            if (UnityEngine.Random.Range(0f, 1f) < defaultProb)
            {
                min = defaultMin;
            }
            else
            {
                min = UnityEngine.Random.Range(minRand.x, minRand.y);
            }
        }
        if (UnityEngine.Random.Range(0f, 1f) < randomProb)
        {
            if (UnityEngine.Random.Range(0f, 1f) < defaultProb)
            {
                max = defaultMax;
            }
            else
            {
                max = UnityEngine.Random.Range(maxRand.x, maxRand.y);
            }
        }
        if (UnityEngine.Random.Range(0f, 1f) < randomProb)
        {
            if (UnityEngine.Random.Range(0f, 1f) < defaultProb)
            {
                period = defaultPeriod;
            }
            else
            {
                period = UnityEngine.Random.Range(periodRand.x, periodRand.y);
            }
        }
        if (UnityEngine.Random.Range(0f, 1f) < toggleProb && toggleAble)
        {
            toggle = !toggle;
        }
    }
}

public enum ParamMode { Linear, Sine, QuadIn, QuadOut, Perlin, FractalPerlin, Square, Triangle };
public enum ParameterMode { Sine, Saw, Square, Triangle, Quadratic, Cubic, Off };
