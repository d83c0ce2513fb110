/*
 * Tracks the current run's score and the saved best score, and drives the station-points panel.
 * AddPoints, CowPassed and BanditsOutrun add to roundPoints and call SetHighscore, which raises
 * and saves the best score and reports it to the leaderboard. Closing the panel through
 * HideStationPoints spawns the next station and restarts the arrival timer.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class Points : MonoBehaviour
{
    /// <summary>
    /// Singleton reference; each instance's Awake replaces it.
    /// </summary>
    public static Points Instance;
    public Text roundPointsText;
    public Text highScorePointsText; //non instantiated version
    public int points;
    public int roundPoints;

    [Header("StationPoints")]
    public Text stationPoints;
    public Text happynessPoints;
    public Animator animator;
    public bool spawning;

    public int cowPassedPoints;
    public int banditsOutrunPoints;

    public BanditSpawner banditSpawner;

    public Animator gotPointsAnimator;


    public void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Loads the saved best score, or 0 when none is stored.
        points = PlayerPrefs.GetInt("HighscorePoints");
        roundPoints = 0;
    }

    public void HideStationPoints()
    {
        // The spawning flag lets only the first call after a stop's points spawn the next station.
        if (FindObjectOfType<TrainstationSpawner>() && !spawning)
        {
            spawning = true;
            FindObjectOfType<TrainstationSpawner>().Spawn();
        }

        animator.SetBool("StationPoints", false);

        if (FindObjectOfType<Timer>())
            FindObjectOfType<Timer>().CalculateArrivalTime();

        // True once this run has reached the best score, which SetHighscore keeps in step,
        // including a tie with the saved best.
        if (roundPoints == points)
        {
            animator.SetTrigger("NewHighscore");
        }
    }

    public void CowPassed()
    {
        roundPoints += cowPassedPoints;
        gotPointsAnimator.SetTrigger("gotPoints");
        SetHighscore();

        banditSpawner.lastSpawned = Time.time;

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportProgress("COW_PASSED_ACHIEVEMENT_ID", 100, (bool suc) => { });
        }
    }

    public void BanditsOutrun()
    {
        Debug.Log("Bandits outrun");
        roundPoints += banditsOutrunPoints;
        gotPointsAnimator.SetTrigger("gotPoints");
        SetHighscore();

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportProgress("BANDITS_OUTRUN_ACHIEVEMENT_ID", 100, (bool suc) => { });
        }
    }

        public void AddPoints(int pts, int satisfactionbonus)
    {
        roundPoints += pts;
        roundPoints += satisfactionbonus;
        gotPointsAnimator.SetTrigger("gotPoints");
        stationPoints.text = pts.ToString();
        happynessPoints.text = satisfactionbonus.ToString();

        animator.SetBool("StationPoints", true);
        // Lets the next HideStationPoints call spawn a station again.
        spawning = false;

        SetHighscore();
    }

    /// <summary>
    /// Both texts are optional and are refreshed from the counters every frame.
    /// </summary>
    private void LateUpdate()
    {
        if (roundPointsText != null)
        {
            roundPointsText.text = roundPoints.ToString();
        }
        if (highScorePointsText != null)
        {
            highScorePointsText.text = points.ToString();
        }
    }

    /// <summary>
    /// Saves only on a new record, e.g. roundPoints 120 over points 100 stores 120; while signed
    /// in, the leaderboard report runs on every call.
    /// </summary>
    void SetHighscore()
    {
        if (roundPoints > points)
        {
            points = roundPoints;
            PlayerPrefs.SetInt("HighscorePoints", points);
        }

        if (Social.localUser.authenticated)
        {
            Social.ReportScore(points, "HIGHSCORE_LEADERBOARD_ID", (bool success) =>
            {
            });
        }
    }
}
