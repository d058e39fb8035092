/*
 * Keeps a registry of active bonus models and animates all of them from a single Update. Each
 * PELBEDOR_BonusGfx adds itself on enable and removes itself on disable. Every frame the manager
 * copies its public float settings into a new GfxData value and passes it to each registered
 * object's UpdateTransform, so all models share one set of settings that can be tuned in the
 * inspector while running.
 */
using BT;
using DALTETEC.Core;
using UnityEngine;

/// <summary>
/// Holds the shared animation settings and drives every active PELBEDOR_BonusGfx once per frame.
/// </summary>
public class BonusesGfxManager : Manager<BonusesGfxManager>
{
    public static BonusesGfxManager Instance
    {        
        get { return Manager<BonusesGfxManager>.Get(); }
    }

    public float randomDeltaPosition    = 0.33f;
    public float randomDeltaRotation    = 5.0f;
    public float floatFrequency         = 1.0f;
    public float floatAmplitude         = 0.6f;
    public float angularVelocity        = 180.0f;    
    public Vector3 goingUpLinearSpeed   = new Vector3(0.0f, 10.0f, 0.0f);
    public float goingUpAngularVelocity = 360.0f;        
    public float goingUpDuration        = 1.0f;    

    /// <summary>
    /// Walked through each node's next field in Update.
    /// </summary>
    private IntrusiveList<PELBEDOR_BonusGfx> bonuses = new IntrusiveList<PELBEDOR_BonusGfx>();

    public void AddBonusGfx(PELBEDOR_BonusGfx gfx)
    {
        bonuses.Add(gfx);            
    }
        
    public void RemoveBonusGfx(PELBEDOR_BonusGfx gfx)
    {
        bonuses.Remove(gfx);
    }

    void Update()
    {
        // GfxData is rebuilt every frame, so edits to the public fields take effect on the next
        // frame.
        PELBEDOR_BonusGfx.GfxData gfxData = new PELBEDOR_BonusGfx.GfxData();
        gfxData.frequency               = floatFrequency;
        gfxData.amplitude               = floatAmplitude;
        gfxData.angularVelocity         = angularVelocity;
        gfxData.goingUpAngularVelocity  = goingUpAngularVelocity;
        gfxData.goingUpDuration         = goingUpDuration;

        PELBEDOR_BonusGfx it;
        for (it = bonuses.Head; it != null; it = it.next)
        {
            it.UpdateTransform(gfxData);
        }
    }

} // class BonusesGfxManager
