/*
 * Simulates the locomotive. FireUp spends coal to raise curTemp, while a 0.1-second cool-down tick
 * and braking lower it. Each Update turns curTemp / maxTemp into speed through
 * temperatureDependedSpeed and drives the rigidbody with it. Once-a-second timers derive curAcc
 * and trend values, which other components read along with speed and curTemp. Exceeding maxTemp
 * triggers Explode; after game over, speed is no longer recomputed, so the train keeps its last
 * speed unless Explode set it to 0.
 */
using UnityEngine;
using GooglePlayGames;

public class SteamEngine : MonoBehaviour
{

    public float maxTemp;
    public float curTemp;
    public float coolDownPerSecond;
    public float fireUpAmount;

    [Tooltip("m/s")]
    public float speed;
    public float maxSpeed;
    float lastSpeed;
    public float curAcc;
    public int maxAcc;

    public float range;
    public float passedRange;

    public Rigidbody2D Rigidbody;
    public ParticleSystem breakParticleSystem;

    public AnimationCurve temperatureDependedSpeed;

    public int maxCoal;
    public int curCoal;
    public int coalConsumption;

    public float maxBreakTemp;
    public float curBreakTemp;
    public float breakTempInc;
    public AnimationCurve breakEffect;
    public GameObject ExplosionParticleSystem;

    public Animator TrainManAnimator;

    public GameObject Coal;
    public GameObject deadTrain;
    public SpriteRenderer rendererer;

    public Animator tempTrendAnimator;
    public Animator tempBreakTrendAnimator;
    public Animator coalTrendAnimator;

    /// <summary>
    /// Values at the last trend sample, used to send one-second differences.
    /// </summary>
    float oldTemp = 0;
    float oldBreakTemp = 0;
    float oldCoal = 0;

    public Animator overheatingAnimator;
    public Animator breakOverheatingAnimator;

    public Sounds sounds;
    public AudioSource src;
    public AudioSource coalsrc;

    void Start()
    {
        // Acceleration is sampled once per second, so curAcc is a speed change per second.
        InvokeRepeating("CoolDown", 0, 0.1f);
        InvokeRepeating("CalculateAcceleration", 0, 1);
        InvokeRepeating("CalculateTrends", 0, 1);
    }

    void CalculateTrends()
    {
        tempTrendAnimator.SetFloat("trend", curTemp - oldTemp);
        tempBreakTrendAnimator.SetFloat("trend", curBreakTemp - oldBreakTemp);
        coalTrendAnimator.SetFloat("trend", curCoal - oldCoal);
        oldTemp = curTemp;
        oldBreakTemp = curBreakTemp;
        oldCoal = curCoal;
    }

    void CalculateAcceleration()
    {
        if (speed - lastSpeed > 0)
        {
            // Example: speed 12 after 8 with maxAcc 3 gives curAcc 3; a drop from 8 to 2 gives -3.
            curAcc = Mathf.Min(speed - lastSpeed, maxAcc);
        }
        else
        {
            curAcc = Mathf.Max(speed - lastSpeed, -maxAcc);
        }
        lastSpeed = speed;
    }

    void CoolDown()
    {
        // Each tick removes a tenth of the per-second rate, e.g. 0.5 for coolDownPerSecond 5.
        curTemp = Mathf.Max(0, curTemp - (coolDownPerSecond / 10));
    }

    void Update()
    {
        if (!GameOver.Instance.gameOver)
        {
            if (maxTemp < curTemp)
            {
                Debug.LogError("Game Over");
                Explode();
            }
            GetSpeedByTemperature();
            CalculateRange();

            Rigidbody.velocity = new Vector2(speed, 0);

            // Brake heat fades at half of breakTempInc per second.
            curBreakTemp = Mathf.Max(curBreakTemp - (breakTempInc / 2f) * Time.deltaTime, 0);
        }
        else
        {
            Rigidbody.velocity = new Vector2(speed, 0);
        }

        // Warnings turn on above 80% of the limit, e.g. above 80 for maxTemp 100.
        if (curTemp> maxTemp * 0.8f)
        {
            overheatingAnimator.SetBool("overheating", true);
        }       
        else
        {
            overheatingAnimator.SetBool("overheating", false);
        }        

        if (curBreakTemp > maxBreakTemp * 0.8f)
        {
            breakOverheatingAnimator.SetBool("overheating", true);
        }       
        else
        {
            breakOverheatingAnimator.SetBool("overheating", false);
        }


    }

    public void LateUpdate()
    {
        // Moves the coal sprite from y -1 when empty to 0 when full, so half full sits at -0.5;
        // the float cast stops the division from truncating to 0.
        Coal.transform.position = new Vector3(Coal.transform.position.x, -1 + (curCoal / (float)maxCoal), Coal.transform.position.z);
    }


    public void FireUp()
    {
        // Needs a full portion: with 5 coal left and coalConsumption 10, nothing happens.
        if (curCoal - coalConsumption >= 0 && !GameOver.Instance.gameOver)
        {
            curTemp += fireUpAmount;
            curCoal -= coalConsumption;

            src.Play();

            TrainManAnimator.SetTrigger("FireUp");
        }
    }

    /// <summary>
    /// Each call is scaled by deltaTime, so it acts per second when called every frame, as
    /// TouchInput does during a hold. It heats the brake and lowers curTemp by breakEffect at the
    /// brake-heat fraction times deltaTime * 35. It stops acting once the brake reaches
    /// maxBreakTemp or the train stands.
    /// </summary>
    public void Break()
    {
        if (curBreakTemp < maxBreakTemp && speed > 0 && !GameOver.Instance.gameOver)
        {
            curBreakTemp += breakTempInc * Time.deltaTime;
            curTemp -= breakEffect.Evaluate(curBreakTemp / maxBreakTemp) * Time.deltaTime * 35;

            if (!breakParticleSystem.isPlaying)
            {
                breakParticleSystem.Play();
            }
            else
            {
                if (speed <= 1)
                {
                    breakParticleSystem.Stop();
                }
            }

            sounds.Breaking();
        }
        else
        {
            breakParticleSystem.Stop();
        }
    }

    /// <summary>
    /// Zeroing curTemp lets SmokeEnabler hide the smoke; the explosion appears at the prefab's own
    /// position offset from the engine.
    /// </summary>
    public void Explode()
    {
        Debug.Log("BooooM");
        GameOver.Instance.Explode();
        Instantiate(ExplosionParticleSystem, transform.position + ExplosionParticleSystem.transform.position, ExplosionParticleSystem.transform.rotation);
        speed = 0;
        curTemp = 0;
        curAcc = 0;
        rendererer.enabled = false;
        deadTrain.SetActive(true);
        Coal.SetActive(false);

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportProgress("ENGINE_EXPLODED_ACHIEVEMENT_ID", 100, (bool suc) => { });
        }
    }

    /// <summary>
    /// Estimates the remaining distance by stepping down the temperature one second of cooling at a
    /// time and summing the speed at each step. For example, temp 50 with cooling 10 takes 5 steps.
    /// </summary>
    private void CalculateRange()
    {
        passedRange += speed * Time.deltaTime;
        range = 0;
        float amount = curTemp;
        // Steps stay positive: temp 45 with cooling 10 takes CeilToInt(4.5) = 5 steps, at 45, 35,
        // 25, 15 and 5.
        int loops = Mathf.CeilToInt(curTemp / coolDownPerSecond);
        for (int i = 0; i < loops; i++)
        {
            range += temperatureDependedSpeed.Evaluate(amount / maxTemp);
            amount -= coolDownPerSecond;
        }
    }

    float GetSpeedByTemperature()
    {
        if (!GameOver.Instance.gameOver)
        {
            speed = temperatureDependedSpeed.Evaluate(curTemp / maxTemp);
            return speed;
        }
        else
            return 0;
    }

    public void FillCoal(int i)
    {
        // The sound plays only below the cap; reaching or passing maxCoal, e.g. 50 + 10 with
        // maxCoal 60, just sets the maximum.
        if (curCoal + i < maxCoal)
        {
            curCoal = curCoal + i;
            if (!coalsrc.isPlaying)
            {
                coalsrc.Play();
            }
        }
        else
        {
            curCoal = maxCoal;
        }
    }
}
