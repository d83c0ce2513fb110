/*
 * Accumulates a passenger satisfaction score from engine speed and acceleration, and shows it as a
 * face sprite, a number, a trend animation, mood sounds and an accelerometer dial. Start draws the
 * dial once and rewrites the ends of accelerometerCurve. LateUpdate then adds to Satisfaction
 * every frame and turns the needle. SatisfactionLevels splits the score into four bands. The
 * display and GetSatisfactionBonusPoints both use these bands, and the payout resets the score, so
 * each payout covers only what was gathered since the previous one.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassengerSatisfaction : MonoBehaviour
{
    public AnimationCurve satisfactionCurve;
    public SteamEngine Engine;
    /// <summary>
    /// Indices 0 to 2 are the upper bounds of the lower three bands, read in rising order; anything
    /// above index 2 is the top band.
    /// </summary>
    public float[] SatisfactionLevels = new float[4];
    public Gradient colors;
    public Image image;
    public Text satsifactionText;
    public Sprite[] satisfactions;
    public float Satisfaction;
    public float[] satisfactionBonusPoints;

    [Header("Accelerometer")]
    public AnimationCurve satisfactionAccelerationCurve;
    public AnimationCurve accelerometerCurve;
    public Gradient accelerometerColors;
    public int halfCircleAmount;
    public Image accelerometerImage;
    public Image NRed;
    public Image NYellow;
    public Image NGreen;
    public Image PYellow;
    public Image PRed;
    public Animator trendAnimator;
    public AudioSource src;
    public AudioClip frightened, joyful;

    void Start()
    {
        DrawAccelerometer();
    }

    /// <summary>
    /// Lays five filled segments end to end, each sweeping clockwise from where the previous one
    /// stops. A segment's width is the gap between consecutive key times over the curve's full time
    /// span, times the dial's share of a circle. Example: key times -1, -0.6, -0.2, 0.2, 0.6, 1
    /// with halfCircleAmount 90 give each segment 0.4/2 of a 180° sweep, which is fillAmount 0.1
    /// (36°); NRed starts at 90° and NYellow at 54°. Needs at least six curve keys and four
    /// gradient color keys.
    /// </summary>
    private void DrawAccelerometer()
    {
        NRed.transform.rotation = Quaternion.Euler(0, 0, halfCircleAmount);
        NRed.fillAmount = Mathf.Abs(satisfactionAccelerationCurve.keys[0].time - satisfactionAccelerationCurve.keys[1].time)
                          / (satisfactionAccelerationCurve.keys[satisfactionAccelerationCurve.keys.Length - 1].time - satisfactionAccelerationCurve.keys[0].time) * (halfCircleAmount * 2 / 360.0f);
        // Segments take gradient color keys 0, 2, 3, 2, 0 in order, all with the first alpha key's
        // alpha.
        NRed.color = new Color(accelerometerColors.colorKeys[0].color.r, accelerometerColors.colorKeys[0].color.g, accelerometerColors.colorKeys[0].color.b, accelerometerColors.alphaKeys[0].alpha);

        NYellow.transform.rotation = Quaternion.Euler(0, 0, NRed.transform.rotation.eulerAngles.z - (NRed.fillAmount * 360));
        NYellow.fillAmount = Mathf.Abs(satisfactionAccelerationCurve.keys[1].time - satisfactionAccelerationCurve.keys[2].time) / (satisfactionAccelerationCurve.keys[satisfactionAccelerationCurve.keys.Length - 1].time - satisfactionAccelerationCurve.keys[0].time) * (halfCircleAmount * 2 / 360.0f);
        NYellow.color = new Color(accelerometerColors.colorKeys[2].color.r, accelerometerColors.colorKeys[2].color.g, accelerometerColors.colorKeys[2].color.b, accelerometerColors.alphaKeys[0].alpha);

        NGreen.transform.rotation = Quaternion.Euler(0, 0, NYellow.transform.rotation.eulerAngles.z - (NYellow.fillAmount * 360));
        NGreen.fillAmount = Mathf.Abs(satisfactionAccelerationCurve.keys[2].time - satisfactionAccelerationCurve.keys[3].time) / (satisfactionAccelerationCurve.keys[satisfactionAccelerationCurve.keys.Length - 1].time - satisfactionAccelerationCurve.keys[0].time) * (halfCircleAmount * 2 / 360.0f);
        NGreen.color = new Color(accelerometerColors.colorKeys[3].color.r, accelerometerColors.colorKeys[3].color.g, accelerometerColors.colorKeys[3].color.b, accelerometerColors.alphaKeys[0].alpha);

        PYellow.transform.rotation = Quaternion.Euler(0, 0, NGreen.transform.rotation.eulerAngles.z - (NGreen.fillAmount * 360));
        PYellow.fillAmount = Mathf.Abs(satisfactionAccelerationCurve.keys[3].time - satisfactionAccelerationCurve.keys[4].time) / (satisfactionAccelerationCurve.keys[satisfactionAccelerationCurve.keys.Length - 1].time - satisfactionAccelerationCurve.keys[0].time) * (halfCircleAmount * 2 / 360.0f);
        PYellow.color = new Color(accelerometerColors.colorKeys[2].color.r, accelerometerColors.colorKeys[2].color.g, accelerometerColors.colorKeys[2].color.b, accelerometerColors.alphaKeys[0].alpha);

        PRed.transform.rotation = Quaternion.Euler(0, 0, PYellow.transform.rotation.eulerAngles.z - (PYellow.fillAmount * 360));
        PRed.fillAmount = Mathf.Abs(satisfactionAccelerationCurve.keys[4].time - satisfactionAccelerationCurve.keys[5].time) / (satisfactionAccelerationCurve.keys[satisfactionAccelerationCurve.keys.Length - 1].time - satisfactionAccelerationCurve.keys[0].time) * (halfCircleAmount * 2 / 360.0f);
        PRed.color = new Color(accelerometerColors.colorKeys[0].color.r, accelerometerColors.colorKeys[0].color.g, accelerometerColors.colorKeys[0].color.b, accelerometerColors.alphaKeys[0].alpha);

        // Replaces the first and last keys at the same times, so the lowest acceleration points
        // the needle to +halfCircleAmount and the highest to -halfCircleAmount, matching the drawn
        // dial; AddKey keeps keys in time order.
        float time = accelerometerCurve.keys[0].time;
        accelerometerCurve.RemoveKey(0);
        accelerometerCurve.AddKey(time, halfCircleAmount);

        time = accelerometerCurve.keys[accelerometerCurve.keys.Length - 1].time;
        accelerometerCurve.RemoveKey(accelerometerCurve.keys.Length - 1);
        accelerometerCurve.AddKey(time, -halfCircleAmount);
    }

    /// <summary>
    /// Returns the current band's bonus and sets Satisfaction to 0 on every path. Example: levels
    /// -10, 0, 10 and Satisfaction 5 return satisfactionBonusPoints[2].
    /// </summary>
    public float GetSatisfactionBonusPoints()
    {
        if (Satisfaction <= SatisfactionLevels[0])
        {
            Satisfaction = 0;
            return satisfactionBonusPoints[0];
        }
        else if (Satisfaction <= SatisfactionLevels[1])
        {
            Satisfaction = 0;
            return satisfactionBonusPoints[1];
        }
        else if (Satisfaction <= SatisfactionLevels[2])
        {
            Satisfaction = 0;
            return satisfactionBonusPoints[2];
        }
        else if (Satisfaction > SatisfactionLevels[2])
        {
            Satisfaction = 0;
            return satisfactionBonusPoints[3];
        }
        // Reached only when a NaN makes both of the last two comparisons false.
        Satisfaction = 0;
        return 0;
    }

    void LateUpdate()
    {
        // Scaling by deltaTime makes the gain a per-second rate; the acceleration term counts only
        // while the train moves.
        float inc = satisfactionCurve.Evaluate(Engine.speed / Engine.maxSpeed) * Time.deltaTime;
        if (Engine.speed > 0)
            inc += satisfactionAccelerationCurve.Evaluate(Engine.curAcc / Engine.maxAcc) * Time.deltaTime;

        Satisfaction += inc;

        // The needle uses raw curAcc, while the satisfaction term uses curAcc / maxAcc.
        accelerometerImage.transform.rotation = Quaternion.Euler(0, 0, accelerometerCurve.Evaluate(Engine.curAcc));

        trendAnimator.SetFloat("trend", inc);

        if (Satisfaction <= SatisfactionLevels[0])
        {
            image.sprite = satisfactions[0];
            // Comparing the clip plays the sound only on entering the band; the middle bands clear
            // the clip, so re-entering an outer band plays it again.
            if (src.clip != frightened)
            {
                src.clip = frightened;
                src.Play();
            }

        }
        else if (Satisfaction <= SatisfactionLevels[1])
        {
            image.sprite = satisfactions[1];
            if (src.clip != null)
                src.clip = null;
        }
        else if (Satisfaction <= SatisfactionLevels[2])
        {
            image.sprite = satisfactions[2];
            if (src.clip != null)
                src.clip = null;

        }
        else if (Satisfaction > SatisfactionLevels[2])
        {
            image.sprite = satisfactions[3];
            if (src.clip != joyful)
            {
                src.clip = joyful;
                src.Play();
            }
        }
        satsifactionText.text = Satisfaction.ToString();
    }
}
