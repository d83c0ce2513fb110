/*
 * Counts down the time allowed to reach the next station, shows it as mm:ss, and calls
 * GameOver.TimeOut when it runs out unless arrived is set. Start allows 10000 seconds, while
 * StartStartTimer and the no-station fallback allow 100. CalculateArrivalTime sets the budget from
 * the distance to the next station.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Text timerText;
    public SteamEngine Engine;
    private float timeToArrival;
    public AnimationCurve speedAnimationCurve;
    public float maxDistance;
    public bool arrived;

    private void Start()
    {
        timeToArrival = Time.time + 10000f;
    }

    public void StartStartTimer()
    {
        timeToArrival = Time.time + 100f;
    }

    private void LateUpdate()
    {
        int time = Mathf.CeilToInt(timeToArrival - Time.time);
        // Example: 125 seconds shows as 02:05.
        string minuten = time / 60 < 10 ? "0" + (time / 60) : (time / 60).ToString();
        string sekunden = (time % 60) < 10 ? "0" + Math.Max(0, time % 60) : Math.Max(0, time % 60).ToString();
        timerText.text = minuten + ":" + sekunden;

        if ((timeToArrival - Time.time) <= 0 && !GameOver.Instance.gameOver && !arrived)
        {
            GameOver.Instance.TimeOut();
        }
    }

    public void CalculateArrivalTime()
    {
        if (FindObjectOfType<NextStationDisplay>())
        {
            float distanceToStation = FindObjectOfType<NextStationDisplay>().station.transform.position.x - Engine.transform.position.x;
            // The budget is distance over a fraction of maxSpeed: 300 units, maxSpeed 30 and a
            // curve value of 0.5 give 20 seconds.
            timeToArrival = Time.time + distanceToStation / (Engine.maxSpeed * speedAnimationCurve.Evaluate(distanceToStation / maxDistance));
        }
        else
        {
            timeToArrival = Time.time + 100f;
        }
    }
}
