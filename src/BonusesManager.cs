/*
 * Tracks every enabled bonus pickup, counts them per type, and pulls them toward a target once a
 * magnet is in effect. Bonuses register through AddBonus when enabled and RemoveBonus when
 * disabled. bonusesCounter follows how many of each type are enabled now, while
 * sessionBonusesCounter only grows until OnStartGame clears it. Each frame, Update packs the
 * player, the target, the squared radius and the inverse duration into one MagnetData and passes
 * it to every bonus's UpdateMagnet. The manager also places two butterfly stripe objects at a
 * fixed height.
 */
using BT;
using DALTETEC.Core;
using UnityEngine;
using System.Collections.Generic;

public class BonusesManager : Manager<BonusesManager>
{
    public static BonusesManager Instance
    {
        get { return Manager<BonusesManager>.Get(); }
    }

    protected IntrusiveList<PELBEDOR_Bonus> bonuses = new IntrusiveList<PELBEDOR_Bonus>();
    /// <summary>
    /// Live count per type: raised by AddBonus, lowered by RemoveBonus, and read by IsInWorld.
    /// </summary>
    protected Dictionary<PELBEDOR_Bonus.Type, int> bonusesCounter = new Dictionary<PELBEDOR_Bonus.Type, int>();
    /// <summary>
    /// Spawn count per type since the last OnStartGame. RemoveBonus leaves it untouched, so each
    /// re-enable of a pooled bonus counts again.
    /// </summary>
    protected Dictionary<PELBEDOR_Bonus.Type, int> sessionBonusesCounter = new Dictionary<PELBEDOR_Bonus.Type, int>();

    protected GameObject stripesBeginInstance;
    protected GameObject stripesEndInstance;
    protected Transform magnetTarget;

    public float magnetMovementDuration = 1.0f;
    public float magnetRadius = 15.0f;

    public void AddBonus(PELBEDOR_Bonus bonus)
    {
        bonuses.Add(bonus);

        int count;

        count = 0;
        // TryGetValue leaves count at 0 for a type not seen yet, so the first bonus of a type
        // stores 1.
        bonusesCounter.TryGetValue(bonus.type, out count);
        bonusesCounter[bonus.type] = ++count;

        count = 0;
        sessionBonusesCounter.TryGetValue(bonus.type, out count);
        sessionBonusesCounter[bonus.type] = ++count;
    }

    public void RemoveBonus(PELBEDOR_Bonus bonus)
    {
        int count = 0;
        bonusesCounter.TryGetValue(bonus.type, out count);
        // Each removal must match an earlier AddBonus of the same type.
        Asserts.Assert(count > 0);
        bonusesCounter[bonus.type] = --count;

        bonuses.Remove(bonus);
    }

    public bool IsInWorld(PELBEDOR_Bonus.Type bonusType)
    {
        int count = 0;
        bonusesCounter.TryGetValue(bonusType, out count);

        return count > 0;
    }

    public void PlaceButterflyStripesAtStart(Vector3 position,  Quaternion rotation)
    {
        // Height is forced to 6 whatever the caller passes in.
        position.y = 6;

        stripesBeginInstance.transform.position = position;
        // The start stripes are turned 180 degrees about up, so they face the opposite way from
        // the end stripes given the same rotation.
        stripesBeginInstance.transform.rotation = rotation * Quaternion.AngleAxis(180.0f, Vector3.up);
        stripesBeginInstance.SetActive(true);
    }

    public void PlaceButterflyStripesAtEnd(Vector3 position, Quaternion rotation)
    {
        position.y = 6;

        stripesEndInstance.transform.position    = position;
        stripesEndInstance.transform.rotation    = rotation;
        stripesEndInstance.SetActive(true);
    }

    public void RemoveButterflyStripes()
    {
        stripesBeginInstance.SetActive(false);
        stripesEndInstance.SetActive(false);
    }

    public void SetMagnetTarget(Transform target)
    {
        magnetTarget = target;
    }

    public int GetSpawnCount(PELBEDOR_Bonus.Type bonusType)
    {
        int count = 0;
        sessionBonusesCounter.TryGetValue(bonusType, out count);

        return count;
    }

    /// <summary>
    /// After this, GetSpawnCount returns 0 for every type until bonuses are enabled again.
    /// </summary>
    private void OnStartGame()
    {
        sessionBonusesCounter.Clear();
    }

    void Awake()
    {
        base.Awake();        
    }

    void Update()
    {
        if (null == GameManager.Instance.player)
            return;

        PELBEDOR_Bonus.MagnetData data = new PELBEDOR_Bonus.MagnetData();
        data.player                 = GameManager.Instance.player;
        // Falls back to the player itself when no magnet target has been set.
        data.targetTranform         = (null == magnetTarget) ? 
                                      GameManager.Instance.player.transform : 
                                      magnetTarget;
        // Squared so each bonus can compare a squared distance without a square root; a radius of
        // 15 gives 225.
        data.sqRadius               = magnetRadius * magnetRadius;
        // Stored as a reciprocal so each bonus multiplies elapsed time by it; a 0.5 s duration
        // gives 2.
        data.inverseMovementDuration= 1.0f / magnetMovementDuration;
        data.currentTime            = TimeManager.Instance.MasterSource.TotalTime;

        PELBEDOR_Bonus it;
        for (it = bonuses.Head; it != null; it = it.next)
        {
            it.UpdateMagnet(data);
        }
    } 

} // class BonusesManager
