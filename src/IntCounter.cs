/*
 * Animates the number shown in an RTL text field from its current value toward a target, one
 * random-sized step per frame. StartCounter reads the value the text shows and arms the counter.
 * Each Update then picks a step from the band of the range table that holds the remaining
 * distance, moves current by it and writes the value back with thousands separators. The counter
 * stops once the value equals the target.
 */
using RTLTMPro;
using UnityEngine;

public class IntCounter : MonoBehaviour
{
    [System.Serializable]
    public class Range
    {
        public int minRange;
        public int maxRange;
        public int minSpeed;
        public int maxSpeed;
    }

    /// <summary>
    /// Bands are searched in order and cover 1 through int.MaxValue with no gaps. In every band
    /// maxSpeed is no larger than minRange, so a step can never carry current past the target.
    /// </summary>
    private readonly Range[] intRanges =
    {
        new Range
        {
            minRange = 1,
            maxRange = 10,
            minSpeed = 1,
            maxSpeed = 1
        },
        new Range
        {
            minRange = 11,
            maxRange = 20,
            minSpeed = 1,
            maxSpeed = 2
        },
        new Range
        {
            minRange = 21,
            maxRange = 100,
            minSpeed = 2,
            maxSpeed = 5
        },
        new Range
        {
            minRange = 101,
            maxRange = 1000,
            minSpeed = 20,
            maxSpeed = 30
        },
        new Range
        {
            minRange = 1001,
            maxRange = 10000,
            minSpeed = 700,
            maxSpeed = 1000
        },
        new Range
        {
            minRange = 10001,
            maxRange = int.MaxValue,
            minSpeed = 4000,
            maxSpeed = 6000
        },
    };

    private RTLTextMeshPro targetText = null;
    private int targetNumber = 0;
    private int current = 0;
    private bool runCounter = false;

    public void StartCounter(int targetNumber, RTLTextMeshPro targetText)
    {
        this.targetNumber = targetNumber;
        this.targetText = targetText;
        // The text must hold an integer, optionally with thousands separators such as "1,250",
        // parsed in the current culture; any other text makes Parse throw.
        this.current = int.Parse(targetText.OriginalText, System.Globalization.NumberStyles.AllowThousands);
        this.runCounter = true;
    }
    
    private void Update()
    {
        UpdateCounter();
    }

    private void UpdateCounter()
    {
        if(runCounter == false)
        {
            return;
        }

        if(current < targetNumber)
        {
            // The distance here is at least 1, so GetStep finds a band. For a distance of 15 the
            // second band applies, and the step is 1 or 2.
            current += GetStep(targetNumber - current);
        }
        else if(current > targetNumber)
        {
            current -= GetStep(current - targetNumber);
        }
        else
        {
            runCounter = false;
        }

        // This write also runs on the frame that stops the counter, so the text ends on the exact
        // target.
        this.targetText.text = current.ToString("N0");
    }

    private int GetStep(int distance)
    {
        int index = -1;
        for(int i = 0; i < intRanges.Length; i++)
        {
            if(intRanges[i].minRange <= distance &&
               distance <= intRanges[i].maxRange)
            {
                index = i;
                break;
            }
        }
        // The integer overload of Random.Range excludes its upper bound, hence the +1. A distance
        // of 50 falls in the third band and gives a step of 2, 3, 4 or 5.
        return Random.Range(intRanges[index].minSpeed, intRanges[index].maxSpeed + 1);
    }
}
