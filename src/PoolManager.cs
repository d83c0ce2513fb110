/*
 * Holds one object pool per spawnable kind behind a static Instance and fills every pool in its
 * own Start. The pools are plain serializable classes rather than components, so Unity never calls
 * their Start; this is where they are created.
 */
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;

    public Pooler CactusPooler;
    public Pooler RailPooler;
    public Pooler TrainstationPool;
    public Pooler MountainPooler;
    public Pooler HillsPooler1, HillsPooler2, HillsPooler3, HillsPooler4, HillsPooler5;
    public Pooler SkyPooler;
    public Pooler CowPooler;
    public Pooler Cowboy1Pooler, Cowboy2Pooler, Cowboy3Pooler;
    public Pooler GirlPooler;
    public Pooler IndianPooler;
    public Pooler PriestPooler;
    public Pooler BanditPooler;

    private void Awake()
    {
        // Set in Awake so spawners can reach the pools through Instance.
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        CactusPooler.Start();
        RailPooler.Start();
        TrainstationPool.Start();
        MountainPooler.Start();

        HillsPooler1.Start();
        HillsPooler2.Start();
        HillsPooler3.Start();
        HillsPooler4.Start();
        HillsPooler5.Start();

        SkyPooler.Start();
        CowPooler.Start();
        Cowboy1Pooler.Start();
        Cowboy2Pooler.Start();
        Cowboy3Pooler.Start();
        GirlPooler.Start();
        IndianPooler.Start();
        PriestPooler.Start();
        BanditPooler.Start();
    }
}
