/*
 * Boss that clears its own debuff, stun and sleep when the player attacks. It sets physical aid
 * with 60000 aid damage when the player aids.
 */
using UnityEngine;

public class WGBossSirBors : WGBoss
{
    public WGBossSirBors()
    {
    }
    
    public WGBossSirBors(WGCharacters boss)
    {
        this.boss = boss;
    }
    /*
     * Boss ability:
     * 
     * Cleanses, Boosts Aid Dmg, and Buffs
     * 
     *  onPlayerAttack
     * onPlayerAid
     * onTurnEnd
     */
    
    public override void OnPlayerAttack()
    {
        boss.debuffed = false;
        boss.stunned = false;
        boss.sleep = false;
    }
    
    public override void OnPlayerAid()
    {
        boss.physicalaid = true;
        boss.aid_dmg = 60000;
    }
    
    public override void OnTurnEnd()
    {
        // The bonus accumulates, so after three turn ends str is 300 above its starting value.
        boss.str += 100;
    }
}
