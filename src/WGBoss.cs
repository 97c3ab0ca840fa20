/*
 * Maps a numeric boss id to a ScriptableObject subclass whose virtual hooks a battle flow can call
 * to change a fight. Subclasses change the shared boss character and the battle manager's pending
 * damage. OnBossInit caches the battle manager singleton in bmanager, so it must run before any
 * hook that reads bmanager. Create leaves boss unassigned, so a caller sets it before OnBossInit.
 */
using UnityEngine;

public class WGBoss : ScriptableObject
{       
    public WGCharacters        boss;
    protected WGBattleManager	bmanager;
    
    public static WGBoss Create(int bossId)
    {
        // Ids 1000 through 1005 each map to one subclass; any other id, such as 999, yields null,
        // so callers must check the result.
        switch (bossId)
        {
                case 1000:
                    return ScriptableObject.CreateInstance<WGBossSchnee>();
                
                case 1001:
                    return ScriptableObject.CreateInstance<WGBossSirBors>();
                
                case 1002:
                    return ScriptableObject.CreateInstance<WGBossSybaris>();
                
                case 1003:
                    return ScriptableObject.CreateInstance<WGBossEchidna>();
                
                case 1004:
                    return ScriptableObject.CreateInstance<WGBossScylla>();
                
                case 1005:
                    return ScriptableObject.CreateInstance<WGBossPoine>();
                

                default:
                    return null;
        }
    }
    
    public virtual void OnBossInit()
    {
        bmanager = WGBattleManager.Instance;
    }
    
    public virtual void OnAttack()
    {
    }
    
    public virtual void OnPlayerAttack()
    {
    }
    
    public virtual void OnPlayerAid()
    {
    }
    
    public virtual void OnTurnBegin()
    {
    }
    
    public virtual void OnTurnEnd()
    {
    }
}
